using UnityEngine;
using StaticData;

using StaticData.Data;

/// <summary>
/// Shows how many stars are still needed for the lock that follows this route's ten levels.
/// </summary>
public class LevelSplitLine : MonoBehaviour
{
    public TextMesh m_StarCountText;
    public GameObject m_Tip_En;
    public GameObject m_Tip_Cn;

    private int mNextLevelNumber;

    // Use this for initialization
    void Start()
    {
        if (StringMgr.IsChinese) {
            m_Tip_Cn.SetActive(true);
            m_Tip_En.SetActive(false);
        } else {
            m_Tip_Cn.SetActive(false);
            m_Tip_En.SetActive(true);
        }

        // The parent's name must be "<text>_<number>", or int.Parse throws. Example: route 2 gives
        // curLevel 20 and next level 21.
        string[] nameParts = transform.parent.name.Split("_".ToCharArray());
        int routeIndex = int.Parse(nameParts[1]);
        mNextLevelNumber = routeIndex * 10 + 1;

        ushort curLevel = (ushort)(routeIndex * 10);

        LockData nextLockData = UnlockMgr.GetNextLevelLockData(curLevel, SplitLineType.LEVEL_COMPLETE);
        if (nextLockData != null) {
            // A lock beyond the next ten levels hides the count and tips. No lock at all hides the
            // whole line. The count stops at zero once stars meet the need.
            if (nextLockData.mLockParam1 > curLevel + 10) {
                m_StarCountText.gameObject.SetActive(false);
                m_Tip_En.SetActive(false);
                m_Tip_Cn.SetActive(false);
            } else {
                m_StarCountText.gameObject.SetActive(true);
                int starsNeeded = Mathf.Max(0, nextLockData.mNeedStarCount - GlobalData.StarCount);
                m_StarCountText.text = starsNeeded.ToString();
            }
        } else {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
    }
}
