/*
 * Shows the level's ball budget as a slider with star markers. SetMaxBallCount places each marker
 * along the bar from GameLogic's star thresholds and resets the count. SetBallCount swaps marker
 * sprites, plays an effect and fires AddStar when a threshold is crossed, and sets the target fill
 * that Update eases toward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBar : MonoBehaviour {
	public Slider m_ScoreProgress;
	public Image[] m_StarList;
	public Sprite[] m_NomalFishSprites;
	public Sprite[] m_CageFishSprites;
	public GameObject m_ScorePassStarEffectPrefab;

	private float mProgressValue;
	private int mCurBallCount;
	private int mMaxBallCount;

	private void Awake() {
		mInstance = this;
	}

	private void OnDestroy() {
		mInstance = null;
	}

	// Use this for initialization
	private void Start () {
		m_ScoreProgress.value = 0;
		foreach(var img in m_StarList) {
			img.gameObject.SetActive(false);
		}
	}

	public static void SetMaxBallCount(int maxCount) {
		if(mInstance != null) {
			mInstance._SetMaxBallCount(maxCount);
		}
	}

	private void _SetMaxBallCount(int maxCount) {
		mMaxBallCount = maxCount;
		RectTransform progressRectTransform = m_ScoreProgress.transform as RectTransform;
		Vector3[] corners = new Vector3[4];
		progressRectTransform.GetWorldCorners(corners);

		// World corners run bottom-left, top-left, top-right, bottom-right, so this gives the bar
		// width, and y is the bar's vertical middle.
		float progressWidth = corners[2].x - corners[0].x;
		float y = corners[0].y + (corners[1].y - corners[0].y)/2;
		Vector3 starPos = m_StarList[0].transform.position;
		for(int i=0; i<GameLogic.mInstance.mStarBallCount.Length; ++ i) {
			if(i >= m_StarList.Length) continue;
			// A marker sits at 1 - threshold / max of the width; for example, a threshold of 10
			// with 40 balls puts it at 75%.
			starPos.x = corners[0].x + progressWidth * (1.0f - (float)GameLogic.mInstance.mStarBallCount[i] / (float)mMaxBallCount);
			starPos.y = y;
			m_StarList[i].rectTransform.position = starPos;
			m_StarList[i].gameObject.SetActive(true);
		}

		_SetBallCount(maxCount);
	}

	public static void SetBallCount(int ballCount) {
		if(mInstance != null) {
			mInstance._SetBallCount(ballCount);
		}
	}

	private void _SetBallCount(int ballCount) {
		int preBallCount = mCurBallCount;
		mCurBallCount = ballCount;
		// Index 0 is skipped here, so its marker keeps its current sprite.
		for(int i=1; i<GameLogic.mInstance.mStarBallCount.Length; ++ i) {
			if(i >= m_StarList.Length) continue;
			if(ballCount <= GameLogic.mInstance.mStarBallCount[i]) {
				m_StarList[i].sprite = m_NomalFishSprites[i];
				m_StarList[i].SetNativeSize();

				// The effect and AddStar fire only on the call where the count drops from above
				// the threshold to at or below it.
				if(preBallCount > GameLogic.mInstance.mStarBallCount[i]) {
					var effObj = Instantiate(m_ScorePassStarEffectPrefab);
					effObj.transform.position = m_StarList[i].transform.position + new Vector3(0, 0, -1);
					Destroy(effObj, 1.0f);

					EventMgr.FireEvent("AddStar", null);
				}
			}else {
				m_StarList[i].sprite = m_CageFishSprites[i];
				m_StarList[i].SetNativeSize();
			}
		}
		// For example, 30 of 40 balls gives a target fill of 0.25.
		mProgressValue = 1.0f - ((float)mCurBallCount / (float)mMaxBallCount);
	}

	private void Update() {
		// The fill only rises, by at most 1.0 per second, and never passes the target.
		if(m_ScoreProgress.value < mProgressValue) {
			float delta = 1.0f * Time.deltaTime;
			if(m_ScoreProgress.value + delta > mProgressValue) {
				delta = mProgressValue - m_ScoreProgress.value;
			}
			m_ScoreProgress.value += delta;
		}
	}

	public static Vector3 GetStarWorldPos(int idx) {
		if(idx >= 0 && idx < 3) {
			return mInstance.m_StarList[idx].transform.position;
		}

		Debug.LogError("GetStarWorldPos:idx error");
		return Vector3.zero;
	}

	private static ScoreBar mInstance = null;

}
