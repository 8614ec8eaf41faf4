/*
 * Overlay tip shown at most once per instance and at most twice in total, with the total kept in
 * CryptoPrefs. Show raises that total before displaying the tip. Update fades the black mask
 * toward half alpha and shows the tap prompt after two seconds; until then OnCloseBtn is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipOf3Stars : MonoBehaviour {
	public GameObject mUIObject;
	public Image mBlackMask;
	public GameObject mTapToContinue;
	private System.Action mCloseAction;
	private float mElapsedTime;
	private const float EnableClickDelay = 2.0f;
	private bool mShowed;

	private void Start () {
		mInstance = this;
		mUIObject.SetActive(false);
	}

	private void Update() {
		if(!mUIObject.activeInHierarchy) return;
		var color = mBlackMask.color;
		if(color.a < 0.5f) {
			// At 0.5 per second, the mask reaches half alpha in about one second.
			color.a += Time.deltaTime * 0.5f;
			mBlackMask.color = color;
		}
		mElapsedTime += Time.deltaTime;
		if(mElapsedTime >= EnableClickDelay) {
			mTapToContinue.SetActive(true);
		}
	}

	public void OnCloseBtn() {
		if(mElapsedTime < EnableClickDelay) return;

		if(mCloseAction != null) {
			mCloseAction();
		}
		// Clearing the action keeps a later close from running it again.
		mCloseAction = null;

		mUIObject.SetActive(false);
	}

	public static bool ShouldShow() {
		if(mInstance.mShowed) return false;

		int showCount = CryptoPrefs.GetInt("TipOf3StarsShowCount", 0);
		if(showCount >= 2) return false;

		return true;
	}

	public static void Show(System.Action closeAction) {
		if(mInstance == null) return;

		mInstance.mShowed = true;
		mInstance.mCloseAction = closeAction;
		int showCount = CryptoPrefs.GetInt("TipOf3StarsShowCount", 0) + 1;
		CryptoPrefs.SetInt("TipOf3StarsShowCount", showCount);
		CryptoPrefs.Save();

		mInstance._Show();
	}

	private void _Show() {
		var color = mBlackMask.color;
		color.a = 0;
		mBlackMask.color = color;
		mUIObject.SetActive(true);
		mElapsedTime = 0.0f;
		mTapToContinue.SetActive(false);
	}

	private static TipOf3Stars mInstance = null;
}
