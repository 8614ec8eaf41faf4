/*
 * Drives the end-of-level screen. OnStateEnter starts ProcessWinUI or ProcessFailedUI depending on
 * the game result. ProcessWinUI animates stars, score, compliments, unlock and award panels and
 * buttons, then may move on automatically. ProcessFailedUI slides in the fail buttons and offers a
 * way to continue with the spin item. Handlers added in OnEnable feed these flows:
 * LockStateChanged collects unlocks for the win sequence, and IapSuccess refreshes the fail offer.
 * Button methods reload Game, go to Menu or change state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using StaticData;
using StaticData.Data;

public class GS_Result : LogicStateBase
{
    public GameObject m_FreeGiftBag;

    public GameObject m_WatchAdGet3StarsBtn;

    public GameObject m_WinUI;
    public Image m_WinBg;
    public GameObject[] m_Win_Stars;
    public Image m_Win_BlackBg;
    public GameObject m_Win_ScoreBg;
    public Text m_Win_ScoreText;
    public GameObject[] m_Win_Compliments;
    public Text[] m_Win_ComplimentCount;

    public GameObject m_Win_ReturnBtn;

    public GameObject m_Win_ContinueBtn;

    public GameObject m_Win_RestartBtn;

    public GameObject m_Win_GameCenterBtn;

    public UseItemTip m_Win_NextLevelLockedTip;

    public GameObject[] m_Win_NeedToCloseObjs;

    public Slider m_Win_AutoNextProgress;

    /// <summary>
    /// Seconds the auto-next bar has run; the sequence continues to the next level once this
    /// reaches mAutoNextMaxTime.
    /// </summary>
    float mAutoNextTimeElapsed = 0;
    const float mAutoNextMaxTime= 2.5f;


    public GameResultAwardItemPanel m_AwardPanel;


    public GameObject m_LoseUI;
    public GameObject m_Lose_UseItemTip;
    public GameObject m_Lose_BuyItemUI;
    public GameObject m_Lose_UseSpinItemUI;
    public Image m_Lose_UseSpinItemBg;
    public GameObject m_Lose_FalledOctopus;
    public Text m_Lose_SpinCountText;

    public GameObject m_Lose_AdSpinUI;

    public GameObject m_Lose_ReturnBtn;
    public GameObject m_Lose_RestartBtn;



    public GameObject m_GameDownPanel;




    // Use this for initialization
    Transform[] m_WinStarFishDestTrans = new Transform[3];
    void Start () 
    {
        m_LoseUI.SetActive(false);
        m_WinUI.SetActive(false);
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("LockStateChanged", new EventCallBack(OnLockStateChanged));
        EventMgr.AddEventHandler("IapSuccess", new EventCallBack(OnBuyItemSuccess));

        // Each enable resets the fail offers, so ProcessFailedUI chooses again which one to show.
        m_AwardPanel.gameObject.SetActive(false);

    m_Lose_BuyItemUI.SetActive(false);
    m_Lose_UseSpinItemUI.SetActive(false);
    m_Lose_AdSpinUI.SetActive(false);
    m_Lose_FalledOctopus.SetActive(false);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("LockStateChanged", new EventCallBack(OnLockStateChanged));
        EventMgr.RemoveEventHandler("IapSuccess", new EventCallBack(OnBuyItemSuccess));

        // Leaving this screen restores normal time scale, as the ad callbacks also do.
        Time.timeScale = 1.0f;
    }
    // Update is called once per frame
    void Update () 
    {

        // Spins the spin-offer background at 100 degrees per second clockwise, every frame,
        // whether or not the panel is shown.
        Vector3 rot = m_Lose_UseSpinItemBg.transform.rotation.eulerAngles;

        rot.z += -100.0f * Time.deltaTime;



        m_Lose_UseSpinItemBg.transform.rotation = Quaternion.Euler(rot);
    }





    public override void OnStateEnter(string param)
    {
        GuideMgr.CloseGuide();

        if (GameLogic.mInstance.mGameResult == EGameResult.Win)
        {
            // The list is emptied before UpdateLockStates, so it holds only LockStateChanged
            // events from this win onward.
            mUnlockedThingsThisTime.Clear();

            // mWinCount is static, so it keeps counting across scene reloads; ProcessWinUI uses it
            // to decide when to show an interstitial.
            mWinCount++;
            UnlockMgr.UpdateLockStates();

            StartCoroutine(ProcessWinUI());

            UmengMgr.FinishLevel("Level_"+GlobalData.sCurLevel);

        }
        else
        {
            StartCoroutine(ProcessFailedUI(param));

            UmengMgr.FailedLevel("Level_"+GlobalData.sCurLevel);
        }

    }

    void ShowInterstitialAd()
    {
        AdManager.ShowInterstitial(
            () =>
            {
                Time.timeScale = 1.0f;
            });
    }

    public override void OnStateExit(string param)
    {
        m_LoseUI.SetActive(false);
        m_WinUI.SetActive(false);
    }

    public void ReloadGame()
    {
        SceneManager.LoadScene("Game");
    }

    public void OnLockStateChanged(object param)
    {
        LockData lockData = (LockData)param;
        mUnlockedThingsThisTime.Add(lockData);
    }

    IEnumerator ProcessFailedUI(string reason)
    {
        m_FreeGiftBag.SetActive(false);

        m_LoseUI.SetActive(true);

        if (reason.ToLower() == "hitwall")
        {

        }
        else if (reason.ToLower() == "hitbomb")
        {
        }


        // When the spin item's per-level use limit is reached, the spin offer and tip
        // are hidden and the fallen octopus shows instead.
        bool canUseSpin = (!ItemMgr.mInstance.IsItemUseCountCurLevelReachedLimitation(ItemMgr.SpinItemID));



        // The tip starts 450 units above its laid-out position and slides back in 0.7 seconds. The
        // two buttons below start 400 units lower and rise in 0.9 seconds.
        Vector3 toPos = m_Lose_UseItemTip.transform.position;
        m_Lose_UseItemTip.transform.position = toPos + new Vector3(0, 450.0f, 0);
        iTween.MoveTo(m_Lose_UseItemTip, toPos, 0.7f);
        if (!canUseSpin)
        {
            m_Lose_UseItemTip.SetActive(false);
        }


        toPos = m_Lose_ReturnBtn.transform.position;
        m_Lose_ReturnBtn.transform.position = toPos + new Vector3(0, -400, 0);
        iTween.MoveTo(m_Lose_ReturnBtn, toPos, 0.9f);

        toPos = m_Lose_RestartBtn.transform.position;
        m_Lose_RestartBtn.transform.position = toPos + new Vector3(0, -400, 0);
        iTween.MoveTo(m_Lose_RestartBtn, toPos, 0.9f);



        m_Lose_UseSpinItemUI.SetActive(false);
        m_Lose_BuyItemUI.SetActive(false);



        yield return new WaitForSeconds(1.0f);

        if (canUseSpin)
        {

            int itemCount = ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID);
            // Owned spin items are offered first, with their count. With none, the purchase panel
            // appears when in-app purchase is on, and the ad offer otherwise. Each pops from 0.9
            // to full scale over 0.2 seconds.
            if (itemCount > 0)
            {
                m_Lose_UseSpinItemUI.SetActive(true);
                m_Lose_UseSpinItemUI.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                iTween.ScaleTo(m_Lose_UseSpinItemUI, Vector3.one, 0.2f);

                m_Lose_SpinCountText.text = itemCount.ToString();
            }
            else if(VersionInfo.IapEnabled)
            {
                m_Lose_BuyItemUI.SetActive(true);
                m_Lose_BuyItemUI.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                iTween.ScaleTo(m_Lose_BuyItemUI, Vector3.one, 0.2f);
            }
            else
            {
                m_Lose_AdSpinUI.SetActive(true);
                m_Lose_AdSpinUI.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                iTween.ScaleTo(m_Lose_AdSpinUI, Vector3.one, 0.2f);
            }
        }
        else
        {
            m_Lose_UseItemTip.SetActive(false);

            m_Lose_FalledOctopus.SetActive(true);
        }

        yield return null;
    }

    public void OnAdContinueBtn()
    {
        // After the rewarded ad, grants one spin and one laser item. It then raises IapSuccess, so
        // OnBuyItemSuccess swaps the fail offer to the use-item panel.
        AdManager.ShowAwardedAd(
            () =>
            {
                Debug.Log("!!!!!!!!!!!!!!!!!!!! OnAdContinueBtn=>ShowAwardedAd");
                Time.timeScale = 1.0f;

                ItemMgr.mInstance.AddItem(ItemMgr.SpinItemID, 1);

                    ItemMgr.mInstance.AddItem(ItemMgr.LaserItemID, 1);

                EventMgr.FireEvent("IapSuccess", string.Empty);
            }, null, false);
    }


    public void OnBuyItemSuccess(object param)
    {
        // Reacts only while the fail panel is shown, so purchases made elsewhere change nothing
        // here. It chooses the offer by ProcessFailedUI's rules, without the scale animation.
        if (m_LoseUI.activeInHierarchy)
        {
            int itemCount = ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID);
            if (itemCount > 0)
            {
                m_Lose_UseSpinItemUI.SetActive(true);
                m_Lose_BuyItemUI.SetActive(false);
                m_Lose_AdSpinUI.SetActive(false);

                m_Lose_SpinCountText.text = itemCount.ToString();
            }
            else
            {
                m_Lose_UseSpinItemUI.SetActive(false);

                if (VersionInfo.IapEnabled)
                {
                    m_Lose_BuyItemUI.SetActive(true);
                }
                else
                {
                    m_Lose_AdSpinUI.SetActive(true);
                }
            }
        }
    }


    public void OnReturnButton()
    {
        ScreenSwitchBlackout.Show(1.5f, () =>
            {
                // Tells the menu to open on its level page after the scene loads.
                MenuMgr.sJumpToLevelPageAtStartup = true;
                SceneManager.LoadScene("Menu");
            });
    }


    public void OnRestartButton()
    {

        ScreenSwitchBlackout.Show(1.5f, () =>
            {
            // Reloads the same level's data before loading the Game scene again.
            GameLogic.LoadLevelData(GlobalData.sCurLevel);
            SceneManager.LoadScene("Game");   
            });
    }


    public void OnContinueButton()
    {
        ushort nextLevelID = (ushort)(GlobalData.sCurLevel + 1);
        if (StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(nextLevelID))
        {
            // lockLevel is the lowest level that may not be entered. It is the mLockParam1 of the
            // lock found from sCurPassedLevel, or sCurPassedLevel + 1 when there is none. For
            // example, with sCurPassedLevel 5 and no lock data, lockLevel is 6. Continuing from
            // level 4 then loads level 5, while continuing from level 5 shows the locked tip.
            int lockLevel = 0;
            LockData data = UnlockMgr.GetNextLevelLockData((ushort)GlobalData.sCurPassedLevel, 10000);
            if (data != null)
                lockLevel = data.mLockParam1;
            else
                lockLevel = GlobalData.sCurPassedLevel + 1;

            if (nextLevelID < lockLevel)
            {
                ScreenSwitchBlackout.Show(1.5f, () =>
                    {
                    GlobalData.sCurLevel = nextLevelID;
                    GameLogic.LoadLevelData(GlobalData.sCurLevel);
                    SceneManager.LoadScene("Game");        
                    });
            }
            else
            {
                m_Win_NextLevelLockedTip.Show();
                // With the next level locked, the tip shows and the screen returns to the menu two
                // seconds later.
                Invoke("OnReturnButton", 2.0f);
            }
        }
        else
        {
            // When there is no data for the next level, as after the last one, the player goes
            // back to the menu.
            OnReturnButton();
        }
    }


    public void OnUseSpinItemToContinue()
    {
        // Returns to the Game state with the UseSpinToContinue parameter instead of reloading the
        // scene.
        GameLogic.mInstance.ChangeState("Game", "UseSpinToContinue");
    }

    static int mWinCount = 0;
    IEnumerator ProcessWinUI()
    {
        m_FreeGiftBag.SetActive(false);


        GameObject winEff = EffectCreator.CreateEffect("Win");
        winEff.transform.position = Vector3.zero;
        Destroy(winEff, 1.5f);


        foreach (GameObject obj in m_Win_NeedToCloseObjs)
            obj.SetActive(false);


        while (FishMgr.HasSwimingFish()) 
        {
            yield return null;
        }


        // Below level 10, an interstitial shows on every second win (mWinCount 2, 4, ...). From
        // level 10 on, mWinCount % 1 is always 0, so one shows on every win.
        if (GameLogic.sLevelID < 10)
        {
            if (mWinCount % 2 == 0)
            {
                ShowInterstitialAd();
            }
        }
        else
        {
            if (mWinCount % 1 == 0)
            {
                ShowInterstitialAd();
            }
        }



        m_WinUI.SetActive(true);
        // The dim overlay starts transparent and fades in after the fish reach the stars.
        m_Win_BlackBg.color = new Color(0, 0, 0, 0.0f);


        // Each star gets an empty placeholder at its position with 0.8 scale, parented here, as
        // the flying fish's destination. The star itself stays hidden until its fish arrives.
        // m_Win_Stars must hold no more than three entries, the size of m_WinStarFishDestTrans.
        int starIdx = 0;
        foreach (GameObject go in m_Win_Stars)
        {
            GameObject starPos =new GameObject();
            starPos.name = "tmpStarPos" + starIdx.ToString();
            starPos.transform.position = go.transform.position;
            starPos.transform.localScale = 0.8f * Vector3.one;
            starPos.transform.parent = transform;

            m_WinStarFishDestTrans[starIdx] = starPos.transform;
            ++starIdx;
            go.SetActive(false);
        }

        m_Win_ScoreBg.SetActive(false);
        for (int i = 0; i < m_Win_ComplimentCount.Length; ++i)
        {
            m_Win_ComplimentCount[i].gameObject.SetActive(false);
            m_Win_Compliments[i].SetActive(false);
        }

        m_Win_ReturnBtn.SetActive(false);
        m_Win_ContinueBtn.SetActive(false);
        m_Win_RestartBtn.SetActive(false);
        m_Win_GameCenterBtn.SetActive(false);

        m_Win_AutoNextProgress.value = 0;
        m_Win_AutoNextProgress.gameObject.SetActive(false);

        m_WatchAdGet3StarsBtn.SetActive(false);

        // These are the start delays for the first, second and third fish; mCurStar above 3 would
        // index past this array and the placeholder array.
        float[] fishDelay = { 0.0f, 0.45f, 0.65f };
        for (int i = 0; i < GameLogic.mInstance.mCurStar; ++i)
        {
            CenterFish fish = FishMgr.GetFish(i);
            // si copies i because the callback runs later, and a for loop's variable is shared
            // across iterations.
            int si = i;
            FishMgr.CenterFishMoveToStar(i, m_WinStarFishDestTrans[i], fishDelay[i],
                () =>
                {
                    m_Win_Stars[si].SetActive(true);
                    m_Win_Stars[si].transform.localScale = 0.8f * Vector3.one;
                    iTween.ScaleTo(m_Win_Stars[si], iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutElastic));

                    FishMgr.DeleteFish(fish);


                    GameObject starGlow = EffectCreator.CreateEffect("StarGlow");
                    starGlow.transform.position = m_Win_Stars[si].transform.position + new Vector3(0, 0, -0.01f);
                    Destroy(starGlow, 2.0f);


                    // Counting the lit stars makes the sound rise with each arrival: the second
                    // star to light plays StarDing2, whichever index it has.
                    int ActiveStar = 0;

                    foreach (GameObject obj in m_Win_Stars)
                    {
                            if (obj.activeInHierarchy == true)
                            {
                                ActiveStar = ActiveStar + 1;
                            }
                   

                    }

                    SoundMgr.PlaySoundEffect("StarDing"+ActiveStar,0.7f);   

                    GameObject starGlow2 = EffectCreator.CreateEffect("StarGlow2");
                    starGlow2.transform.position = m_Win_Stars[si].transform.position + new Vector3(0, 0, -0.01f);



                });
            }

        while (FishMgr.HasSwimingFish()) 
        {
            yield return null;
        }


        Color blackBgColor = m_Win_BlackBg.color;
        Color winBg = m_WinBg.color;

        // Both alphas rise by the frame time until the overlay reaches 0.85, which takes about
        // 0.85 seconds from transparent. The win background rises by the same amount from its own
        // starting alpha.
        while (blackBgColor.a < 0.85f)
        {
            blackBgColor.a += Time.deltaTime;
            m_Win_BlackBg.color = blackBgColor;

            winBg.a += Time.deltaTime;
            m_WinBg.color = winBg;

            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        m_Win_ScoreBg.SetActive(true);
        float fScore = 0.0f;
        int displayScore = 0;
        // Counts up at 500 points per second, clamped to the final score; a score of 1200 takes
        // 2.4 seconds. The text is set once more after the loop, so a score of 0, where the loop
        // never runs, still shows.
        while (fScore < GameLogic.mInstance.mCurLevelScore)
        {
            fScore += Time.deltaTime * 500;
            if (fScore > GameLogic.mInstance.mCurLevelScore)
                fScore = GameLogic.mInstance.mCurLevelScore;
            displayScore = (int)fScore;
            m_Win_ScoreText.text = displayScore.ToString();

            yield return null;
        }
        m_Win_ScoreText.text = GameLogic.mInstance.mCurLevelScore.ToString();
            
        // Compliment icon i, count text i and mComplimentCount[i] go together, so
        // m_Win_Compliments and mComplimentCount must be at least as long as
        // m_Win_ComplimentCount. Each pops from 0.8 to its authored scale, 0.1 seconds apart.
        for (int i = 0; i < m_Win_ComplimentCount.Length; ++i)
        {
            GameObject obj = m_Win_Compliments[i];
            obj.SetActive(true);
            Vector3 oldScale = obj.transform.localScale;
            obj.transform.localScale = Vector3.one * 0.8f;
            iTween.ScaleTo(obj, iTween.Hash("scale", oldScale, "time", 0.2f, "easetype", iTween.EaseType.easeOutElastic));


            SoundMgr.PlaySoundEffect("Si", 1.0f);


            Text text  = m_Win_ComplimentCount[i];
            m_Win_ComplimentCount[i].text = GameLogic.mInstance.mComplimentCount[i].ToString();
            text.gameObject.SetActive(true);
            Vector3 oldScale2 = text.transform.localScale;
            text.transform.localScale = Vector3.one * 0.8f;
            iTween.ScaleTo(text.gameObject, iTween.Hash("scale", oldScale2, "time", 0.2f, "easetype", iTween.EaseType.easeOutElastic));
            
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);


        // Each item unlock shows the award panel and waits until the player closes it, which the
        // panel's OnReturnBtn does by deactivating it. Other lock types are skipped.
        foreach (LockData lockData in mUnlockedThingsThisTime)
        {
            if (lockData.mLockType == GlobalDefine.ELockType.Item)
            {
                ushort itemID = (ushort)lockData.mLockParam1;
                // The panel is activated before loading because its reveal coroutine cannot start
                // on an inactive object.
                m_AwardPanel.gameObject.SetActive(true);
                m_AwardPanel.LoadUnlockItem(itemID);

                while (m_AwardPanel.gameObject.activeInHierarchy)
                    yield return null;


                yield return new WaitForSeconds(0.3f);
            }
        }


        // The award panel and sound appear only for an award item id above 0; the sequence then
        // waits for the panel to close, as above.
        if (GameLogic.mInstance.mAwardItemID > 0)
        {
            m_AwardPanel.gameObject.SetActive(true);
            m_AwardPanel.LoadAwardItem(GameLogic.mInstance.mAwardItemID);

            SoundMgr.PlaySoundEffect("GetItem", 1.0f);

            while (m_AwardPanel.gameObject.activeInHierarchy)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.3f);
        }


        // With fewer than three stars, the watch-ad offer appears one second before the buttons.
        if (GameLogic.mInstance.mCurStar < 3)
        {
            m_WatchAdGet3StarsBtn.SetActive(true);

            yield return new WaitForSeconds(1.0f);
            
            
        }
        


                   
        m_Win_ReturnBtn.SetActive(true);
        m_Win_ContinueBtn.SetActive(true);
            m_Win_RestartBtn.SetActive(true);

        yield return new WaitForSeconds(0.8f);

        m_Win_GameCenterBtn.SetActive(true);

        // When CanAutoNext allows it, the bar fills over 2.5 seconds and then OnContinueButton
        // runs as if pressed. The value is read before the frame time is added, so it stays below
        // 1 until it is set to 1 after the loop.
        if (CanAutoNext())
        {
            m_Win_AutoNextProgress.gameObject.SetActive(true);
            mAutoNextTimeElapsed = 0.0f;
            while (mAutoNextTimeElapsed < mAutoNextMaxTime)
            {
                float value = mAutoNextTimeElapsed / mAutoNextMaxTime;
                mAutoNextTimeElapsed += Time.deltaTime;

                m_Win_AutoNextProgress.value = value;

                yield return null;
            }

            m_Win_AutoNextProgress.value = 1.0f;

            OnContinueButton();
        }
    }


    /// <summary>
    /// Auto-advance needs three stars, a current level not below sCurPassedLevel, data for the next
    /// level, and the same unlock test as OnContinueButton.
    /// </summary>
    bool CanAutoNext()
    {
        if (GameLogic.mInstance.mCurStar < 3)
            return false;

        if (GlobalData.sCurLevel < GlobalData.sCurPassedLevel)
            return false;

        ushort nextLevelID = (ushort)(GlobalData.sCurLevel + 1);
        if (!StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(nextLevelID))
            return false;


        int lockLevel = 0;
        LockData data = UnlockMgr.GetNextLevelLockData((ushort)GlobalData.sCurPassedLevel, 10000);
        if (data != null)
            lockLevel = data.mLockParam1;
        else
            lockLevel = GlobalData.sCurPassedLevel + 1;

        if (nextLevelID >= lockLevel)
            return false;


        return true;
    }

    public void OnClickGameCenterBtn()
    {
        GameCenterMgr.ShowLeaderBoardUI();
    }


    public void OnClickWatchAdGet3StarsBtn()
    {
        AdManager.ShowAwardedAd(
            () =>
            {
                // Saves three stars for the level and lights every star.
                GlobalData.SetLevelStars(GameLogic.sLevelID, 3);

                foreach (GameObject star in m_Win_Stars)
                {
                    star.SetActive(true);
                    GameObject starGlow = EffectCreator.CreateEffect("StarGlow2");
                    starGlow.transform.position = star.transform.position + new Vector3(0, 0, -0.01f);
                }
            }, null, false);
    }


    /// <summary>
    /// Filled by OnLockStateChanged, emptied at each win in OnStateEnter, and read by ProcessWinUI
    /// to show unlock panels in arrival order.
    /// </summary>
    List<LockData> mUnlockedThingsThisTime = new List<LockData>();
}
