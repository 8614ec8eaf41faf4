using UnityEngine;

/// <summary>
/// 管理所有的Ad
/// </summary>
public class AdManager : MonoBehaviour {
	public static AdManager mInstance = null;

	private const int MaxAwardedAdShowCountADay = 30;
	private int	mAwardedAdShowCountToday;
	private System.DateTime mLastShowAwardedAdDate;

	private IAdMgr mCurBannerAdMgr;
	private IAdMgr mCurAwardedAdMgr;
	private IAdMgr mCurInterstitialMgr;

	// remove all ad
	private bool mAdIsOff;

	private void OnEnable() {
		mInstance = this;
	}

	private void OnDisable() {
		mInstance = null;
	}
	
	// Use this for initialization
	private void Start () {
		mAwardedAdShowCountToday = CryptoPrefs.GetInt("AwardedAdShowCountToday", 0);
		long dateValue = CryptoPrefs.GetLong("LastShowAwardedAdDate", 0);
		if(dateValue == 0) {
			mLastShowAwardedAdDate = new System.DateTime(2000, 1, 1);
		}else {
			mLastShowAwardedAdDate = System.DateTime.FromBinary(dateValue);
		}
		mAdIsOff = CryptoPrefs.GetBool("AdIsOff", false);

		Init();
	}

	private void Init() {
        
		// Guards against setting up the ad providers twice.
		if(mCurBannerAdMgr != null || mCurAwardedAdMgr != null || mCurInterstitialMgr != null) return;
        
        GlobalDefine.EChannel channel = VersionInfo.mCurChannel;
		switch(channel) {
		    case GlobalDefine.EChannel.Mi:
            {
                MiAdmobMgr miAdmob = gameObject.AddComponent<MiAdmobMgr>();
                mCurBannerAdMgr = miAdmob;
            }
            break;

           
        }
        
		
		// Only the Mi channel assigns a provider; any other channel runs without ads.
		if(mCurBannerAdMgr == null) return;
		mCurBannerAdMgr.InitAd();
		// One provider serves banner, rewarded and interstitial ads.
		mCurAwardedAdMgr = mCurBannerAdMgr;
		mCurInterstitialMgr = mCurBannerAdMgr;
    }

	/// <summary>
	/// Can Show awarded ad today. One day one play can watch 30 ad to get prizes
	/// </summary>
	public static bool CanShowAwardedAdToday() {
		if(mInstance == null) return false;
		
		System.DateTime now = System.DateTime.Now;
		// A different calendar date resets the daily cap; the month check adds nothing beyond the
		// date compare.
		if(mInstance.mLastShowAwardedAdDate.Date != now.Date
		   || mInstance.mLastShowAwardedAdDate.Month != now.Month) {
			return true;
		}else {
			if(mInstance.mAwardedAdShowCountToday < MaxAwardedAdShowCountADay) {
				return true;
			}else {
				return false;
			}
		}
	}


	/// <summary>
	/// 可以观看的赞助广告次数
	/// </summary>
	/// <returns>The show awarded ad left count.</returns>
	public static int GetShowAwardedAdLeftCount() {
		if(mInstance == null) return 0;
		// A count from an earlier day no longer applies.
		if(mInstance.mLastShowAwardedAdDate.Date != System.DateTime.Now.Date) return MaxAwardedAdShowCountADay;
		return Mathf.Max(0, MaxAwardedAdShowCountADay - mInstance.mAwardedAdShowCountToday);
	}

	/// <summary>
	/// 取消所有广告
	/// </summary>
	public static void SetAdOff() {
		if(mInstance == null) return;
		mInstance.mAdIsOff = true;
		CryptoPrefs.SetBool("AdIsOff", mInstance.mAdIsOff);
		CryptoPrefs.Save();
		CloseBanner();
		CloseInterstitial();
	}

	/// <summary>
	/// Shows the awarded ad.
	/// </summary>
	/// <param name="finishAction">Finish action.</param>
	/// <param name="cancelAction">Cancel action.</param>
	/// <param name="updateShowAdCount">If set to <c>true</c>,will update show awarded ad count.Default true</param>
	public static void ShowAwardedAd(System.Action finishAction, System.Action cancelAction, bool updateShowAdCount = true) {
		if(mInstance == null) return;
		if(mInstance.mCurAwardedAdMgr == null) return;
		mInstance.mCurAwardedAdMgr.ShowAwardedAd(() => {
			// Callers passing false, like the free gift, do not use up the daily cap.
			if(updateShowAdCount) {
				System.DateTime now = System.DateTime.Now;
				if(mInstance.mLastShowAwardedAdDate.Date != now.Date
				   || mInstance.mLastShowAwardedAdDate.Month != now.Month) {
					mInstance.mLastShowAwardedAdDate = now;
					mInstance.mAwardedAdShowCountToday = 1;
				}else {
					mInstance.mLastShowAwardedAdDate = now;
					mInstance.mAwardedAdShowCountToday ++;
				}

				// save 
				CryptoPrefs.SetInt("AwardedAdShowCountToday", mInstance.mAwardedAdShowCountToday);
				CryptoPrefs.SetLong("LastShowAwardedAdDate", mInstance.mLastShowAwardedAdDate.ToBinary());
				CryptoPrefs.Save();
			}

			// The count is saved before the reward runs, so the reward sees today's count.
			if(finishAction != null) {
				finishAction();
			}
		}, cancelAction);
	}

	public static void ShowBanner() {
		if(mInstance == null || mInstance.mCurBannerAdMgr == null) return;
		
		if(mInstance.mAdIsOff) return;
		
		mInstance.mCurBannerAdMgr.ShowBanner();
	}

	public static void CloseBanner() {
		if(mInstance == null || mInstance.mCurBannerAdMgr == null) return;
		mInstance.mCurBannerAdMgr.CloseBanner();
	}



	public static void ShowInterstitial(System.Action onCloseAction) {
		if(mInstance == null || mInstance.mCurInterstitialMgr == null) return;
		if(mInstance.mAdIsOff) return;
		
		mInstance.mCurInterstitialMgr.ShowInterstitial(onCloseAction);
	}

	public static void CloseInterstitial() {
		if(mInstance == null || mInstance.mCurInterstitialMgr == null) return;
		
		mInstance.mCurInterstitialMgr.CloseInterstitial();
	}
}
