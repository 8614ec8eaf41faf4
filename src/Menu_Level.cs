/*
 * Runs the level-select menu state. Shortly after Start, it collects every LevelIcon below it into
 * a dictionary keyed by level number and gives each icon the next locked level. It puts a glow on
 * the level after the last passed one, then scrolls there or, on a 20% chance, to a level lacking
 * three stars. OnEnable and OnDisable set and clear a static instance, so LevelScroller's static
 * calls can raise or clear a flag that swallows the next icon click after a drag. A click fades
 * the screen, loads that level's data and loads the Game scene asynchronously with a progress bar.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using StaticData.Data;
using UnityEngine.UI;

public class Menu_Level : LogicStateBase
{
    /// <summary>
    /// Set only while this component is enabled; the static click-flag methods do nothing when it
    /// is null.
    /// </summary>
    private static Menu_Level mInstance = null;

    public GameObject m_UIRoot;
    public Text m_StarCountText;

    public GameObject m_CurLevelGlow;   //The sign indicates to current level for player.

    private Dictionary<int, LevelIcon> mLevelIconDic = new Dictionary<int, LevelIcon>();
    /// <summary>
    /// Level number of the next lock from the unlock data. With no lock and some progress, it
    /// becomes one past the last level; with no progress, it stays 0.
    /// </summary>
    private int mNextLockedLevel;
    private bool mIgnoreNextLevelIconClick = false;

    public LevelScroller m_LevelScroller;

    public GameObject m_TaskCanvas;

    public GameObject m_Challenge3StarsSign;    //This is a guide sign indicating that a level need to be replay, because player
                                                //don't get all 3 star on that level.

    public Slider m_LoadingProgress;
    public GameObject m_LoadingProgressCanvas;

    void Awake()
    {
    }

    void Start()
    {
        // Invoke defers icon setup until after this Start finishes, so mNextLockedLevel below is
        // already set when AddLevelIcon copies it into each icon.
        Invoke("AddAllIcons", 0.01f);

        m_StarCountText.text = GlobalData.StarCount.ToString();

        LockData nextLockData = UnlockMgr.GetNextLevelLockData((ushort)GlobalData.sCurPassedLevel, SplitLineType.LEVEL_COMPLETE);
        if (nextLockData != null) {
            mNextLockedLevel = nextLockData.mLockParam1;
        } else {
            if (GlobalData.sCurPassedLevel > 0) {
                mNextLockedLevel = GlobalData.sMaxLevelCnt + 1;
            }
        }
    }

    void OnEnable()
    {
        mInstance = this;

        m_Challenge3StarsSign.SetActive(false);

        m_LoadingProgressCanvas.SetActive(false);

        AdManager.ShowBanner();
    }

    void OnDisable()
    {
        mInstance = null;

        AdManager.CloseBanner();
    }

    void AddLevelIcon(int level, LevelIcon icon)
    {
        // Dictionary.Add throws if two icons share a level number.
        mLevelIconDic.Add(level, icon);
        icon.mNextLockedLevel = mNextLockedLevel;
        icon.UpdateLevelState();
    }

    void AddAllIcons()
    {
        LevelIcon[] icons = gameObject.transform.GetComponentsInChildren<LevelIcon>();
        m_CurLevelGlow.SetActive(false);
        foreach (LevelIcon icon in icons) {
            AddLevelIcon(icon.levelNumber, icon);

            // The glow goes on the first level not yet passed: with 12 passed, it sits on icon 13.
            // Reparenting keeps world position, so scale and position are reset to sit on the
            // icon, 0.1 units toward negative z.
            if (icon.levelNumber == (GlobalData.sCurPassedLevel + 1)) {
                m_CurLevelGlow.SetActive(true);
                m_CurLevelGlow.transform.parent = icon.gameObject.transform;
                m_CurLevelGlow.transform.localScale = Vector3.one;
                m_CurLevelGlow.transform.localPosition = Vector3.zero - 0.1f * Vector3.forward;
            }
        }


        // Range(0, 100) gives 0 to 99, so values below 20 mean a 20% chance, and this applies only
        // once more than one level is passed.
        int guideRandomValue = UnityEngine.Random.Range(0, 100);    //Random value for how often the guide occur.
        if (guideRandomValue < 20 && GlobalData.sCurPassedLevel > 1) {
            //Check from high to low level for later passed level.
            int guideLevel = -1;
            // Scans down from the highest passed level and stops at the first with fewer than
            // three stars. Example: with 5 passed, levels 5 and 4 at three stars and level 3 at
            // two, the result is 3.
            for (int curLevel = GlobalData.sCurPassedLevel; curLevel > 0; --curLevel) {
                if (GlobalData.GetLevelStars(curLevel) < 3) {
                    guideLevel = curLevel;
                    break;
                }
            }

            if (guideLevel > 0) {
                m_Challenge3StarsSign.SetActive(true);
                LevelIcon destLevelIcon = mLevelIconDic[guideLevel];
                m_Challenge3StarsSign.transform.parent = destLevelIcon.gameObject.transform;
                m_Challenge3StarsSign.transform.localScale = Vector3.one;
                m_Challenge3StarsSign.transform.localPosition = Vector3.zero - 0.1f * Vector3.forward;

                m_LevelScroller.AutoScrollToLevel(guideLevel);
            } else {
                // No such level was found, so the view scrolls to the current one as usual.
                m_LevelScroller.AutoScrollToCurLevel();
            }
        } else {
            m_LevelScroller.AutoScrollToCurLevel();
        }
    }

    public override void OnStateEnter(string param)
    {
        m_UIRoot.SetActive(true);
        m_TaskCanvas.SetActive(true);

        if (GlobalData.StarCount == 0) {
            //Show guide only when player has no star.
            GuideMgr.ShowGuide("引导-关卡界面提示", null, null);
        }

        // A separate guide appears when exactly ten levels are passed.
        if (GlobalData.sCurPassedLevel == 10) {
            GuideMgr.ShowGuide("引导-关卡解锁提示", null, null);
        }
    }

    public override void OnStateExit(string param)
    {
        m_UIRoot.SetActive(false);
    }

    public void OnLevelIconClick(string strLevel)
    {
        // The flag set during a drag swallows exactly one click and is cleared by it, so no sound
        // or load happens.
        if (mIgnoreNextLevelIconClick) {
            mIgnoreNextLevelIconClick = false;
            return;
        }

        SoundMgr.PlaySoundEffect("ButtonClick", 1);

        // Parsing and loading happen in the callback given to the blackout; strLevel must be a
        // whole number from 0 to 65535, or the parse throws.
        ScreenSwitchBlackout.Show(1.5f, () => {
            GlobalData.sCurLevel = ushort.Parse(strLevel);
            GameLogic.LoadLevelData(GlobalData.sCurLevel);
            StartCoroutine(LoadGameScene());
        });

        // Hidden right away, before the callback runs.
        m_TaskCanvas.SetActive(false);
    }

    IEnumerator LoadGameScene()
    {
        // Progress is copied to the slider each frame until the load completes.
        var asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Game");
        m_LoadingProgressCanvas.SetActive(true);
        m_LoadingProgress.value = 0;

        while (!asyncLoad.isDone) {
            m_LoadingProgress.value = asyncLoad.progress;
            yield return null;
        }
    }

    public static void IgnoreNextIconClick()
    {
        if (mInstance == null) {
            return;
        }

        mInstance.mIgnoreNextLevelIconClick = true;
    }

    public static void CancelIgnoreNextIconClick()
    {
        if (mInstance == null) {
            return;
        }

        mInstance.mIgnoreNextLevelIconClick = false;
    }

    public void OnMenuReturnBtn()
    {
        m_TaskCanvas.SetActive(false);
        ScreenSwitchBlackout.Show(1.5f, () => {
            // Returns to the Start state through the same blackout transition.
            mStateMachine.ChangeState("Start", string.Empty);
        });
    }

    public void OnMenuShareBtn()
    {
        Application.OpenURL(VersionInfo.CurChannelInfo().mShareUrl);
    }

    public void OnMenuShopBtn()
    {
        // Both callbacks only log.
        ShopMgr.Show(() => {
            Debug.Log("Buy Success");
        }, () => {
            Debug.Log("Buy Failed");
        });
    }
}
