/*
 * Holds a null AndroidJavaClass field next to two methods with empty bodies.
 */
using UnityEngine;

public class PluginUtil
{
    #region 初始化

    public static void TouchFeedBack()
    {
    }

    static void InitUtil()
    {
    }

    #region 成员
    static AndroidJavaClass mJavaClass = null;
    #endregion
    #endregion
}
