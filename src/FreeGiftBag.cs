/*
 * Runs a free gift offer that can be taken up to five times a day. Start resets the stored close
 * count when the saved date is not today. Each close raises that count, and after a close the
 * button returns 20 seconds later until five closes are stored.
 */
using UnityEngine;

public class FreeGiftBag : MonoBehaviour {
	public GameObject m_FreegiftbagBtn;
	public GameObject m_GetPropsBg;
	public GameObject m_OkBtn;
	public GameObject m_CoverLayer;
	public GameObject m_CloseBtn;

	private bool mIsCloseFreegiftbag;
	private float mTime;
	private int mClicks = 0;
	void Start () {
		mClicks = CryptoPrefs.GetInt("Numberoffreegiftpackagesavailable", 0);
		m_GetPropsBg.SetActive(false);
		m_CoverLayer.SetActive(false);
	   int year=  CryptoPrefs.GetInt ("GetfreeProps_Year", 2000);
	   int month = CryptoPrefs.GetInt ("GetfreeProps_Month", 1);
	   int day = CryptoPrefs.GetInt ("GetfreeProps_Day", 1);
		
		System.DateTime lastDay  = new System.DateTime(year,month,day);

		System.DateTime today = System.DateTime.Now;
		// Only the calendar day is compared, and the default values give 1 January 2000, so a
		// first run always resets.
		if (lastDay.Date != today.Date) {
			gameObject.SetActive(true);
			
			mClicks = 0;
			CryptoPrefs.SetInt("Numberoffreegiftpackagesavailable", 0);
			CryptoPrefs.SetInt ("GetfreeProps_Year", today.Year);
			CryptoPrefs.SetInt ("GetfreeProps_Month", today.Month);
			CryptoPrefs.SetInt ("GetfreeProps_Day", today.Day);
			CryptoPrefs.Save();
		}
		if (mClicks >= 5) {
			m_FreegiftbagBtn.SetActive(false);
		}
	}

	void Update () {
		// This timer runs only after CloseFreegiftbag, and it stops once five closes are stored.
		if (mClicks < 5 && mIsCloseFreegiftbag) {
			mTime += Time.deltaTime;
			if (mTime > 20.0f) {
				m_FreegiftbagBtn.SetActive(true);
				mIsCloseFreegiftbag = false;
				mTime = 0.0f;
			}
		}
	}

	public void OnFreegiftbag () {
		m_GetPropsBg.SetActive(true);
		m_CoverLayer.SetActive(true);
	}

	public void OnOkBtn () {
		// Passing false keeps this reward out of AdManager's daily rewarded-ad count, and no
		// cancel action is given.
		AdManager.ShowAwardedAd(() => {
			// Restores time scale in case the ad paused the game, before granting one spin
			// and one laser item.
			Time.timeScale = 1.0f;
			ItemMgr.mInstance.AddItem(ItemMgr.SpinItemID, 1);
			ItemMgr.mInstance.AddItem(ItemMgr.LaserItemID, 1);
		}, null, false);
	}

	public void CloseFreegiftbag() {
		mIsCloseFreegiftbag  = true;
		m_CoverLayer.SetActive(false);
		m_FreegiftbagBtn.SetActive(false);
		// The daily limit counts closes, not OK presses.
		mClicks ++;
		CryptoPrefs.SetInt("Numberoffreegiftpackagesavailable", mClicks);
		CryptoPrefs.Save();
		
	}

	public void OnCloseBtn() {
		m_GetPropsBg.SetActive(false);
		m_CoverLayer.SetActive(false);
	}
}
