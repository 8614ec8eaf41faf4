/*
 * Holds the current level's static data and per-level scoring state behind a static singleton that
 * is set in Awake and cleared in OnDestroy. LoadLevelData stores the chosen level, SetMapBallCount
 * derives per-star ball thresholds from that level's ratios, and UpdateStars turns a ball count
 * into a star rating and raises StarChanged when the rating changes.
 */
using UnityEngine;

public class GameLogic : LogicStateMachine
{
    public static GameLogic mInstance = null;
    [HideInInspector]
    public static int sLevelID = 0;
    public static StaticData.Data.LevelData sLevelData = new StaticData.Data.LevelData();
    [HideInInspector]
    public int mCurStar;
    [HideInInspector]
    public EGameResult mGameResult;
    [HideInInspector]
    public ushort mAwardItemID;
    [HideInInspector]
    public ushort mAwardItemCount;

    public int[] mStarBallCount = new int[3];
    public int mInitialBallCount = 10;
    [HideInInspector]
	public int mCurLevelScore;

    [HideInInspector]
    public int[] mComplimentCount = new int[3];

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Unknown ids are logged and ignored, so the previously loaded level stays in place.
    /// </summary>
    public static void LoadLevelData(ushort levelID)
    {
        if (!StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(levelID))
        {
            Debug.LogError("Can't find level for id:" + levelID);
            return;
        }
        sLevelID = levelID;
        sLevelData = StaticData.StaticDataMgr.mInstance.mLevelDataMap[levelID];
    }

    /// <summary>
    /// Needs a live instance and a loaded level. Each threshold is the ratio times the count,
    /// truncated: 0.7 × 25 = 17.5 gives 17.
    /// </summary>
    public static void SetMapBallCount(int ballcount)
    {
        mInstance.mInitialBallCount = ballcount;
        for (int i = 0; i < mInstance.mStarBallCount.Length; ++i)
        {
            mInstance.mStarBallCount[i] = (int)(sLevelData.mStarBallCntRatio[i] * ballcount);
        }
    }

    /// <summary>
    /// Earns one star for each threshold the count does not exceed, with a floor of one star:
    /// thresholds 10, 7, 5 and a count of 6 give 2 stars. While mCurStar is still 0, any call fires
    /// Increase.
    /// </summary>
    public void UpdateStars(int ballCount)
    {
        int oldStar = mCurStar;
        mCurStar = 0;
        for (int i = 0; i < mStarBallCount.Length; ++i)
        {
            if (ballCount <= mStarBallCount[i])
            {
                mCurStar += 1;
            }
        }
        mCurStar = Mathf.Max(1, mCurStar);

        if (oldStar != mCurStar)
        {
            EventMgr.FireEvent("StarChanged", mCurStar > oldStar ? "Increase" : "Decrease");
        }
    }
}
