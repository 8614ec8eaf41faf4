using UnityEngine;

/// <summary>
/// A clickable sprite: a click on its collider sends m_MsgName with msgParam to m_MsgTarget.
/// </summary>
public class SpriteButton : MonoBehaviour
{
    // Non-zero while a panel owns the input; clicks are ignored then.
    public static int curHotControlState = 0;

    public GameObject m_MsgTarget;
    public string m_MsgName = string.Empty;
    public string msgParam = string.Empty;

    private bool mDisabled = false;

    public void SetDisabled(bool disabled)
    {
        mDisabled = disabled;
    }

    void OnMouseUpAsButton()
    {
        if (curHotControlState != 0 || mDisabled) {
            return;
        }
        m_MsgTarget.SendMessage(m_MsgName, msgParam);
    }
}
