/*
 * Keeps the enabled instance in a private static field, clears it on disable, and exposes static
 * leaderboard methods that take a score and a board name such as RankName.
 */
using StaticData.Data;
using UnityEngine;

public class GameCenterMgr : MonoBehaviour
{
    public const string RankName = "com.elbelor.bubbleshooter.maxscore";

	void Start () {
		
	}

	private void OnEnable() {
        mInstance = this;
	}

	private void OnDisable() {
		mInstance = null;
	}
    public static void ShowLeaderBoardUI()
    {
    }

    public static void ReportScore(long score, string leaderboardName)
    {
    }

    private static GameCenterMgr mInstance = null;
}
