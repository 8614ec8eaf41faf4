/*
 * Makes a sprite and its child objects blink. Blink arms a cycle count and interval, and each
 * Update adds frame time until the interval passes. It then flips the renderer's enabled flag and
 * sets each child active or inactive to match, except children whose tag appears in ignoreTags.
 */
using UnityEngine;

public class BlinkSprite : MonoBehaviour 
{
    public string[] ignoreTags;

    private SpriteRenderer spriteRenderer;
    private float blinkCnt;
    private float timeElapsed;
    private float blinkInterval = 1;
    private bool curEnableState = true;

    void Start () 
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    void Update () 
    {
        if (blinkCnt > 0)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= blinkInterval)
            {
                // Resetting to zero rather than subtracting the interval drops any extra frame
                // time, so each phase lasts at least one full interval.
                timeElapsed = 0;
                curEnableState = !curEnableState;
                if (spriteRenderer != null)
                    spriteRenderer.enabled = curEnableState;
                // Only the visible phase counts, so one blink is a hide and then a show. Blink(2,
                // 0.5) gives 2 hidden phases and ends with everything shown.
                if (curEnableState)
                    blinkCnt--;
                for (int i = 0; i < transform.childCount; i++)
                {
                    GameObject childObj = transform.GetChild(i).gameObject;
                    if (!IsInIgnoreList(childObj.tag))
                        childObj.SetActive(curEnableState);
                }
            }
        }
    }

    public void Blink(float vblinkCnt, float vblinkInterval)
    {
        blinkCnt = vblinkCnt;
        blinkInterval = vblinkInterval;
        // Starting at the full interval makes the first toggle, a hide, happen on the next Update
        // instead of one interval later.
        timeElapsed = vblinkInterval;
    }

    private bool IsInIgnoreList(string tag)
    {
        bool bflag = false;
        // Exact, case-sensitive tag match.
        for (int i = 0; i < ignoreTags.Length; i++)
        {
            if (ignoreTags[i] == tag)
            {
                bflag = true;
                break;
            }
        }
        return bflag;
    }
}
