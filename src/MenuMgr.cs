/*
 * Deactivates each non-null sub-state UI. If the static jump flag is set, it clears the flag and
 * names "Level" as the startup state before the base Start runs.
 */
using UnityEngine;

public class MenuMgr : LogicStateMachine
{
    public static bool sJumpToLevelPageAtStartup = false;

    public GameObject[] m_SubStateUIs;

    protected override void Start()
    {
        foreach (GameObject item in m_SubStateUIs) {
            if (item != null) {
                item.SetActive(false);
            }
        }

        if (sJumpToLevelPageAtStartup) {
            sJumpToLevelPageAtStartup = false;
            mStartupStateName = "Level";
        }

        base.Start();
    }
}
