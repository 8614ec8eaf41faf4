/*
 * Runs the in-game shop panel. The static Show opens the canvas through the last enabled instance,
 * stores the purchase callbacks, and refreshes the ad button and the spin and laser item counts.
 * Purchase results arrive as IapSuccess and IapFailed events, which are registered on enable and
 * run the stored callbacks only while the canvas is visible. While the shop is open, Update counts
 * a discount timer down and restarts it when it runs out. Opening sets
 * SpriteButton.curHotControlState, and Update clears it after the canvas closes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopMgr : MonoBehaviour
{
    #region Member Variables      
    /// <summary>
    /// Set on enable and cleared on disable, so Show does nothing while no shop is enabled.
    /// </summary>
    private static ShopMgr mInstance = null;
    public GameObject m_ShopCanvas;
    public Text m_DiscountCountdown;
    public float m_DiscountTime = 0.0f;

    public Button m_ShowAdBtn;
    public Text m_LaserCount;
    public Text m_SpinCount;
    #endregion

    #region Unity Functions

    private Action mIapSuccessAction = null;
    private Action mIapFailedAction = null;

    void OnEnable() {
        mInstance = this;
        EventMgr.AddEventHandler("IapSuccess", OnBuyItemSuccess);
        EventMgr.AddEventHandler("IapFailed", OnBuyItemFailed);
    }

    void OnDisable() {
        mInstance = null;
        EventMgr.RemoveEventHandler("IapSuccess", OnBuyItemSuccess);
        EventMgr.RemoveEventHandler("IapFailed", OnBuyItemFailed);
    }

    void Start()
    {
        m_ShopCanvas.SetActive(false);
    }

    /// <summary>
    /// Set by _Show so that Update resets the hot control state once the shop is closed; because
    /// the reset checks for 10, a value another caller set in the meantime is left alone.
    /// </summary>
    bool mNeedResetUIHotControlState = false;
    void Update()
    {
        UpdateDiscountTime();
        if ( mNeedResetUIHotControlState == true
			&& m_ShopCanvas.activeInHierarchy == false 
			&& SpriteButton.curHotControlState == 10)
        {
            SpriteButton.curHotControlState = 0;
            mNeedResetUIHotControlState = false;
        }
    }

    void UpdateDiscountTime()
    {
        if (m_ShopCanvas.activeInHierarchy == false) {
            return;
        }
        m_DiscountTime -= Time.deltaTime;
        // The timer only advances while the canvas is visible. On reaching zero it restarts at a
        // random whole number of seconds from 7200 to 17999, because Unity's integer Random.Range
        // excludes the upper bound.
        if (m_DiscountTime <= 0.0f) {
            m_DiscountTime = Random.Range(7200, 18000);
        }
        int discountSeconds = (int)(m_DiscountTime);
        String discountTimeStr = H.GetTimeString(discountSeconds);
        m_DiscountCountdown.text = discountTimeStr;
    }
    #endregion

    #region 
    public static void Show(Action successAction, Action failedAction)
    {
        if (mInstance == null) {
            return;
        }
        mInstance._Show(successAction, failedAction);
    }

    void _Show(Action successAction, Action failedAction)
    {
        // A second open is ignored, so the callbacks stored by the first call are kept.
        if (m_ShopCanvas.activeInHierarchy == true) {
            return;
        }

		SpriteButton.curHotControlState = 10;
        mNeedResetUIHotControlState = true;
        mIapSuccessAction = successAction;
        mIapFailedAction = failedAction;
        m_ShopCanvas.SetActive(true);
        UpdateShowAdBtn();
        UpdateItemCount();
    }
    void UpdateShowAdBtn() 
    {
        if (m_ShopCanvas.activeInHierarchy == false) {
            return;
        }
        bool bCanShowAdToday = AdManager.CanShowAwardedAdToday();
        m_ShowAdBtn.interactable = bCanShowAdToday;
    }

    public void OnWatchAdBtn()
    {
        AdManager.ShowAwardedAd(
        AwardForWatchAdAtShop,
        null,
        true);

    }

    /// <summary>
    /// Restores normal time scale, grants one spin and one laser item, then refreshes the ad button
    /// and the counts shown.
    /// </summary>
    void AwardForWatchAdAtShop()
    {
        Time.timeScale = 1.0f;
        ItemMgr.mInstance.AddItem(ItemMgr.SpinItemID, 1);
        ItemMgr.mInstance.AddItem(ItemMgr.LaserItemID, 1);
        UpdateShowAdBtn();
        UpdateItemCount();
    }
    void UpdateItemCount()
    {
        m_SpinCount.text = ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID).ToString();
        m_LaserCount.text = ItemMgr.mInstance.GetItemCnt(ItemMgr.LaserItemID).ToString();
    }

    public void OnBuyItemSuccess(System.Object param)
    {
        // Results that arrive while the shop is closed are dropped without calling the stored
        // callbacks.
        if (m_ShopCanvas.activeInHierarchy == false) {
            return;
        }
        if( mIapSuccessAction != null ) {
            mIapSuccessAction();
        }
        UpdateShowAdBtn();
        UpdateItemCount();
        Debug.Log("OnBuyItemSucess:" + param);
    }

    public void OnBuyItemFailed(System.Object param)
    {
        if (m_ShopCanvas.activeInHierarchy == false) {
            return;
        }
        if (mIapFailedAction != null) {
            mIapFailedAction();
        }
        UpdateShowAdBtn();
        Debug.Log("OnBuyItemFailed:" + param);
    }
    #endregion

    public void OnReturnBtn()
    {
        m_ShopCanvas.SetActive(false);
        return;
    }
}
