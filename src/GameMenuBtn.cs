/*
 * Drives a fold-out menu. Start records every submenu button's position and hides the button, and
 * ToggleSubmenu then alternates between a coroutine that fans the buttons out from the last
 * button's spot and one that collapses them onto it. The last array entry is the anchor and is
 * never tweened, so the array must hold at least one button.
 */
using UnityEngine;
using System.Collections;

public class GameMenuBtn : MonoBehaviour
{
    public GameObject []m_SubMenuBtns;

    private Vector3[] mSubMenuBtnInitPosList;
    private bool mSubMenuVisible;

    void Start()
    {
        mSubMenuBtnInitPosList = new Vector3[m_SubMenuBtns.Length];
        for (int i = 0; i < mSubMenuBtnInitPosList.Length; ++i)
        {
            mSubMenuBtnInitPosList[i] = m_SubMenuBtns[i].transform.position;
            m_SubMenuBtns[i].SetActive(false);
        }

        mSubMenuVisible = false;
    }

    public void ToggleSubmenu()
    {
        // Stops a pending hide so that it cannot deactivate the buttons after they have been
        // reopened.
        StopAllCoroutines();
        if (mSubMenuVisible)
        {
            StartCoroutine(HideSubMenuBtns());
        }
        else
        {
            StartCoroutine(ShowSubMenuBtns());
        }
        mSubMenuVisible = !mSubMenuVisible;
    }

    IEnumerator HideSubMenuBtns()
    {
        GameObject lastBtn = m_SubMenuBtns[m_SubMenuBtns.Length - 1];
        float moveTime = 0.1f;
        for (int i = 0; i < m_SubMenuBtns.Length - 1; ++i)
        {
            var btn = m_SubMenuBtns[i];
            iTween.MoveTo(btn, iTween.Hash(
                "position", lastBtn.transform.position, 
                "time", moveTime, 
                "delay", moveTime * 0.5f * i, 
                "easetype", iTween.EaseType.easeInBack));
        }

        // Waits past the final tween: with 4 buttons the delays are 0, 0.05 and 0.1 s, the last
        // move ends at 0.2 s, and the wait is 0.3 s.
        yield return new WaitForSeconds(m_SubMenuBtns.Length * moveTime * 0.5f + moveTime);

        foreach (var btn in m_SubMenuBtns)
        {
            btn.SetActive(false);
        }
    }

    IEnumerator ShowSubMenuBtns()
    {
        GameObject lastBtn = m_SubMenuBtns[m_SubMenuBtns.Length - 1];
        float moveTime = 0.1f;
        for (int i = 0; i < m_SubMenuBtns.Length; ++i)
        {
            var btn = m_SubMenuBtns[i];
            btn.SetActive(true);
            btn.transform.position = lastBtn.transform.position;
            // Ignore last one
            if (i == m_SubMenuBtns.Length - 1)
                continue;
            // The stagger runs in reverse, so buttons nearest the anchor move first.
            iTween.MoveTo(btn, iTween.Hash(
                "position", mSubMenuBtnInitPosList[i],
                "time", moveTime,
                "delay", moveTime * 0.5f * (m_SubMenuBtns.Length - i - 1),
                "easetype", iTween.EaseType.easeOutBack));
        }

        yield return null;
    }
}
