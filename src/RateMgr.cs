/*
 * Shows a rate prompt on the third menu-scene visit in a session, unless the player has already
 * rated. Yes opens a URL chosen by channel index and saves the rated flag.
 */
using UnityEngine;

public class RateMgr : MonoBehaviour
{
	public GameObject m_RateUI;
	public string[] m_UrlsForPlatform;
	/// <summary>
	/// Static, so the count survives scene reloads for the rest of the app session.
	/// </summary>
	static int mMenuSceneEnterCount = 0;
	bool mIsRated = false;

	void Start()
	{
		m_RateUI.SetActive(false);
		mIsRated = CryptoPrefs.GetBool("IsRated", false);
		CheckShouldShow();
	}

	public void ShowRateDialog()
	{
		m_RateUI.SetActive(true);
	}

	public void OnYesBtn()
	{
		int nPlatform = (int)VersionInfo.mCurChannel;
		if (nPlatform >= m_UrlsForPlatform.Length)
		{
			Debug.LogError("No url was configed for this platform:" + VersionInfo.mCurChannel.ToString());
			return;
		}

		string url = m_UrlsForPlatform[nPlatform];
		// If the URL fails this check, IsRated stays false and the dialog stays open.
		if (!url.Contains("http"))
		{
			Debug.LogError("Url is not valid:" + url);
			return;
		}

		CryptoPrefs.SetBool("IsRated", true);
		CryptoPrefs.Save();
		m_RateUI.SetActive(false);
		Application.OpenURL(url);
	}

	public void OnNoBtn()
	{
		m_RateUI.SetActive(false);
	}

	private void CheckShouldShow()
	{
		if (mIsRated)
			return;
		++mMenuSceneEnterCount;
		// The check is == rather than >=, so the prompt is scheduled at most once per session.
		if (mMenuSceneEnterCount == 3)
			Invoke("ShowRateDialog", 0.3f);
	}
}
