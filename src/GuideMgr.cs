/*
 * Shows text guides on an overlay canvas and remembers how often each one has been finished. Start
 * indexes the guide data by name and reads each finish count from CryptoPrefs. ShowGuide fills the
 * canvas, a tap or click after one second closes it, and closing then either chains to the next
 * named guide or runs the caller's finish action before saving all counts. Only one guide shows at
 * a time, so a new ShowGuide replaces the current guide's data and finish action.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData.Data;
using UnityEngine.UI;

public class GuideMgr : MonoBehaviour {
	public Canvas m_Canvas;
	public Text m_Text;
	private System.Action mFinishAction;
	private GuideData mCurGuideData;
	private GameObject mTargetObj;
	private float mShowTime;

	private Dictionary<string, GuideData> mGuideDataDic = new Dictionary<string, GuideData>();
	private Dictionary<string, int> mGuideFinishCountDic = new Dictionary<string, int>();

	private static GuideMgr mInstance = null;

	private void Awake() {
		mInstance = this;
	}

	// Use this for initialization
	void Start () {
		m_Canvas.gameObject.SetActive(false);

		mGuideDataDic.Clear();
		mGuideFinishCountDic.Clear();
		foreach(var pair in StaticData.StaticDataMgr.mInstance.mGuideDataMap) {
			// Dictionary.Add throws if two entries share a guide name.
			mGuideDataDic.Add(pair.Value.mGuideName, pair.Value);

            int count = CryptoPrefs.GetInt("guide:" + pair.Value.mGuideName, 0);
            mGuideFinishCountDic.Add(pair.Value.mGuideName, count);
		}
	}

    	private void Save()
	{
		foreach (var pair in mGuideFinishCountDic) {
			int count = pair.Value;
			CryptoPrefs.SetInt("guide:" + pair.Key, count);
        }
        CryptoPrefs.Save();
	}

	// Update is called once per frame
	public void Update () {
		if(!m_Canvas.gameObject.activeInHierarchy) return;

		mShowTime += Time.deltaTime;
		// Input is ignored during the first second of each guide, and on mobile only the release
		// of the first touch counts.
		if(mShowTime > 1.0f) {
			if(Application.isMobilePlatform) {
				if(Input.touchCount > 0) {
					var touch = Input.GetTouch(0);
					if(touch.phase == TouchPhase.Ended) {
						CloseGuide();
					}
				}
			}else {
				if(Input.GetMouseButtonUp(0)) {
					CloseGuide();
				}
			}
		}
	}

	public static void ShowGuide(string guideName, GameObject targetObj = null, System.Action finishAction = null) {
		if(mInstance == null) return;
		mInstance._ShowGuide(guideName, targetObj, finishAction);
	}

	private void _ShowGuide(string guideName, GameObject targetObj, System.Action finishAction) {
		if(!mGuideDataDic.ContainsKey(guideName)) {
			Debug.LogError("Guide name not exist:" + guideName);
			return;
		}

		var guideData = mGuideDataDic[guideName];
        int finishCount = 0;
        if(mGuideFinishCountDic.ContainsKey(guideName)) {
			finishCount = mGuideFinishCountDic[guideName];
		}
        // A once-only guide is skipped after its first finish, and its finish action is then not
        // run.
        if(guideData.mShowOnlyOnce && finishCount > 0) return;

		string guideText = StaticData.StringMgr.Get(guideData.mDesc);
		if(guideText == string.Empty) {
			Debug.LogError("Guide text is null:" + guideData.mGuideName);
			return;
		}

		m_Canvas.gameObject.SetActive(true);
		m_Text.text = guideText;
		mCurGuideData = guideData;
		mShowTime = 0.0f;
		mFinishAction = finishAction;
		mTargetObj = targetObj;
	}

	public static void CloseGuide() {
		if(mInstance != null) {
			mInstance._CloseGuide();
		}
	}

	public void _CloseGuide() {
		if(!m_Canvas.gameObject.activeInHierarchy) return;

		// The canvas is hidden before chaining so that the next guide can show it again.
		m_Canvas.gameObject.SetActive(false);
		if(mCurGuideData == null) return;

		if(mGuideFinishCountDic.ContainsKey(mCurGuideData.mGuideName)) {
			mGuideFinishCountDic[mCurGuideData.mGuideName] ++;
		}else {
			mGuideFinishCountDic[mCurGuideData.mGuideName] = 1;
		}

		// guide -> next guide
		if(mCurGuideData.mNextGuideName != string.Empty) {
			// The same target and finish action pass to the next guide, so the action runs only
			// after the last guide in a chain closes.
			ShowGuide(mCurGuideData.mNextGuideName, mTargetObj, mFinishAction);
		}else {
			if(mFinishAction != null) {
				mFinishAction();
			}
		}

		Save();
	}

	public static bool IsShowing {
		get {
			if(mInstance == null) {
				return false;
			}
			return mInstance.m_Canvas.gameObject.activeInHierarchy;
		}
	}
}
