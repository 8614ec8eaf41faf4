/*
 * Map button for one level: works out its global level number from its own name and its parent's
 * name, sizes the number text by digit count, and changes its look according to progress. Start
 * parses "Level_x" with x from 1 to 10 and a parent named "Route_N", then hands the number to
 * SpriteButton as msgParam. UpdateLevelState is called from outside once mNextLockedLevel is set
 * and chooses a passed, current or locked look from GlobalData. For the current level it starts a
 * coroutine that pulses the red channel for as long as mIsCurLevel stays true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelIcon : MonoBehaviour
{
    [HideInInspector]
    public int levelNumber; //    free to change
    [HideInInspector]
    public int mNextLockedLevel = 0; //    free to change
    public TextMesh levelNumberText = null;
    public SpriteRenderer stars = null;

    public Sprite[] starsSprites = null;
    public Sprite normalLevelIcon = null;
    public Sprite greyLevelIcon = null;

    bool mIsCurLevel = false;
    // Use this for initialization
    void Start()
    {
        // With no underscore the number keeps its earlier value, 0 by default, so the range check
        // below logs and returns.
        string[] tmpStr = gameObject.name.Split("_".ToCharArray());
        if (tmpStr.Length < 2)
        {
            Debug.LogError("Level btn name has to be with format of Level_x");
        }
        else
        {
            levelNumber = int.Parse(tmpStr[1]);
        }
        if(levelNumber > 10 || levelNumber < 1)
        {
            Debug.LogError("Levelbtn name has to be with format of level_x where x is in [1,10]");
            return;
        }
        // The parent name must contain both "Route" and "_"; the part after the first underscore
        // is parsed as the route number.
        if (!transform.parent.name.Contains("Route") || !transform.parent.name.Contains("_"))
        {
            Debug.LogError("Level btn's parent must be with a name like 'Route_X' where X is greater than 0");
            return;
        }
        string[] tmpRouteString = transform.parent.name.Split("_".ToCharArray());
        int routeNumber = int.Parse(tmpRouteString[1]);
        // Ten levels per route, e.g. Route_3 with Level_4 gives (3-1)*10+4 = 24.
        levelNumber = (routeNumber-1) * 10 + levelNumber;
        levelNumberText.text = levelNumber.ToString();
        // One digit uses scale 0.1, two digits 0.08 and three or more 0.06, and the text sits
        // lower as it shrinks.
        if (levelNumber < 10)
        {
            levelNumberText.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            levelNumberText.transform.localPosition = new Vector3(0f, 0.35f, -0.01f);
        }
        else if (levelNumber < 100)
        {
            levelNumberText.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
            levelNumberText.transform.localPosition = new Vector3(0f, 0.29f, -0.01f);
        }
        else
        {
            levelNumberText.transform.localScale = new Vector3(0.06f, 0.06f, 0.06f);
            levelNumberText.transform.localPosition = new Vector3(0f, 0.22f, -0.01f);
        }

        // Only logs; setup carries on for a number above the maximum.
        if(levelNumber > GlobalData.sMaxLevelCnt)
        {
            Debug.LogError("LevelIcon:LevelNumber > GlobalData.sMaxLevelCnt");
        }
        gameObject.GetComponent<SpriteButton>().msgParam = levelNumber.ToString();
    }

    public void UpdateLevelState()
    {
        SpriteRenderer iconSprR = gameObject.GetComponent<SpriteRenderer>();
        // Cleared first so a running FlashBtn loop exits on its next frame once this level is no
        // longer current.
        mIsCurLevel = false;
        if (DebugMode.IsDebugMode)
        {
            stars.gameObject.SetActive(true);
            stars.sprite = starsSprites[0];
            iconSprR.sprite = normalLevelIcon;
            gameObject.GetComponent<SpriteButton>().SetDisabled(false);
        }
        else if (levelNumber < mNextLockedLevel)
        {
            if (levelNumber <= GlobalData.sCurPassedLevel)
            {
                stars.gameObject.SetActive(true);
                // GetLevelStars is used as an index, so starsSprites needs an entry for every
                // value it can return.
                stars.sprite = starsSprites[GlobalData.GetLevelStars(levelNumber)];
                iconSprR.sprite = normalLevelIcon;
                gameObject.GetComponent<SpriteButton>().SetDisabled(false);
                iconSprR.color = Color.white;
            }else if(levelNumber == GlobalData.sCurPassedLevel+1)
            {
                stars.gameObject.SetActive(false);
                iconSprR.sprite = greyLevelIcon;
                gameObject.GetComponent<SpriteButton>().SetDisabled(false);
                iconSprR.color = Color.white;
                mIsCurLevel = true;
                StartCoroutine(FlashBtn());
            }else
            {
                stars.gameObject.SetActive(false);
                gameObject.GetComponent<SpriteButton>().SetDisabled(true);
                iconSprR.sprite = greyLevelIcon;
                iconSprR.color = new Color(1f, 1f, 1f, 1f);
            }
        }
        else
        {
            stars.gameObject.SetActive(false);
            gameObject.GetComponent<SpriteButton>().SetDisabled(true);
            iconSprR.sprite = greyLevelIcon;
            iconSprR.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    /// <summary>
    /// Moves only red between 0.5 and 1 at 1 unit per second, starting downward, so one full pulse
    /// takes about a second; green and blue stay as they were.
    /// </summary>
    IEnumerator FlashBtn()
    {
        SpriteRenderer sprRender = gameObject.GetComponent<SpriteRenderer>();
        if (sprRender != null)
        {
            var color = sprRender.color;
            bool add = false;
            float speed = 1.0f;
            while (mIsCurLevel)
            {
                float delta = Time.deltaTime * speed;
                if (add)
                {
                    if (color.r + delta >= 1.0f)
                    {
                        color.r = 1.0f;
                        add = !add;
                    }
                    else
                    {
                        color.r += delta;
                    }
                }
                else
                {
                    if (color.r - delta <= 0.5f)
                    {
                        color.r = 0.5f;
                        add = !add;
                    }
                    else
                    {
                        color.r -= delta;
                    }
                }
                sprRender.color = color;
                yield return null;
            }
        }
    }
}
