/*
 * Holds the player's level progress in static fields: the current level, the highest passed level,
 * and per-level stars and best scores for 300 levels stored at index levelId - 1. Start loads
 * these from CryptoPrefs, loads static data, hooks scene changes and applies a one-time level 60
 * score carry-over. The data is saved again on leaving any scene but Start, and on destroy.
 * Setters only raise a stored value, and every getter and setter ignores level ids outside 1..300.
 */
using UnityEngine;
using StaticData.Data;
using UnityEngine.SceneManagement;

public class GlobalData : MonoBehaviour {
	private static GlobalData mInstance = null;
	public static ushort sCurLevel = 1;
	public static int sCurPassedLevel = 0;
	public static int sMaxLevelCnt = 300;
	public static string sSerialNumber = string.Empty;
	private static int[] sLevelStars = new int[sMaxLevelCnt];
	private static int[] sLevelScore = new int[sMaxLevelCnt];
	private static bool sIsLoaded = false;

	private void Awake() {
		mInstance = this;
	}

	private void Start() {
		Load();
		StaticData.StaticDataMgr.mInstance.LoadData();

		SceneManager.activeSceneChanged += OnSceneChanged;

		// compensate once
		bool isCompensated = CryptoPrefs.GetBool("Level60_Compensation", false);
		// The flag is written true even when no level past 60 was passed, so the carry-over never
		// runs on a later launch.
		if(!isCompensated && sCurPassedLevel > 60) {
			// gave all level 60's reward(score) to further levels
			for(int lvl = 61; lvl <= sCurPassedLevel; lvl ++) {
				SetLevelScore(lvl, GetLevelScore(60));
                SetLevelStars(lvl, 3);
            }
		}
		CryptoPrefs.SetBool("Level60_Compensation", true);
		Save();
	}

	private void OnDestroy() {
		SceneManager.activeSceneChanged -= OnSceneChanged;
		// Saving is skipped when Load never ran, so the default arrays do not overwrite stored
		// progress.
		if(sIsLoaded) {
			Save();
		}
	}
	
	private void Load() {
		sCurLevel = (ushort)CryptoPrefs.GetInt("CurLevel", 1);
		sCurPassedLevel = CryptoPrefs.GetInt("CurPassedLevel", 0);
		for(int i=0; i<sMaxLevelCnt; ++ i) {
			sLevelStars[i] = CryptoPrefs.GetInt("StarCnt_" + (i+1), 0);
			sLevelScore[i] = CryptoPrefs.GetInt("LevelScore_" + (i+1), 0);
			// A level with stars but no stored score gets 100 per star; for example, 2 stars give
			// 200.
			if(sLevelStars[i] > 0 && sLevelScore[i] == 0) {
				sLevelScore[i] = CalculateLevelScore(sLevelStars[i], 0, 0, 0);
			}
		}

		// Generate is called on every load as the fallback, and each save writes the loaded value
		// back.
		sSerialNumber = CryptoPrefs.GetString("SerialNumber", SerialNumber.Generate());

		sIsLoaded = true;
	}

	public static void Save() {
		if(mInstance != null) {
			mInstance._Save();
		}
	}

	private void _Save() {
		CryptoPrefs.SetInt("CurLevel", sCurLevel);
		CryptoPrefs.SetInt("CurPassedLevel", sCurPassedLevel);
		
		for(int i=0; i<sMaxLevelCnt; ++ i) {
			CryptoPrefs.SetInt("StarCnt_" + (i+1), sLevelStars[i]);
			CryptoPrefs.SetInt("LevelScore_" + (i+1), sLevelScore[i]);
		}

		CryptoPrefs.SetString("SerialNumber", sSerialNumber);

		CryptoPrefs.Save();

		Debug.Log("Game Data saved");
	}

	public static int StarCount {
		get {
			int cnt = 0;
			for(int i=0; i<sMaxLevelCnt; i ++) {
				cnt += sLevelStars[i];
			}
			return cnt;
		}
	}


	public static int TotalScore {
		get {
			int score = 0;
			for(int i=0; i<sMaxLevelCnt; ++ i) {
				score += sLevelScore[i];
			}
			return score;
		}
	}

	private void OnSceneChanged(Scene from, Scene to) {
		if(from.name != "Start") {
			Save();
		}
	}


	public static int CalculateLevelScore(int starCnt, int perfectCnt, int greatCnt, int goodCnt) {
		// 1 star has 100 score
		// 1 Perfect has 15 score
		// 1 great has 10 score
		// 1 Good has 5 score
		int score = starCnt * 100 + perfectCnt * 15 + greatCnt * 10 + goodCnt * 5;
		// For example, 3 stars, 2 perfect and 1 great give 300 + 30 + 10 = 340.
		return score;
	}

	public static bool UpdateLevelScore(int levelId, int starCnt, int perfectCnt, int greatCnt, int goodCnt) {
		int newScore = CalculateLevelScore(starCnt, perfectCnt, greatCnt, goodCnt);
		int oldScore = GetLevelScore(levelId);
		// Returns true only when the new score is strictly higher than the stored best.
		if(newScore > oldScore) {
			SetLevelScore(levelId, newScore);
			return true;
		}
		return false;
	}

	public static int GetLevelScore(int levelId) {
		if(levelId > 0 && levelId <= sMaxLevelCnt) {
			return sLevelScore[levelId-1];
		}
		return 0;
	}

	public static void SetLevelScore(int levelId, int score) {
		if(levelId > 0 && levelId <= sMaxLevelCnt) {
			sLevelScore[levelId-1] = Mathf.Max(score, sLevelScore[levelId-1]);
		}
	}

	public static int GetLevelStars(int levelId) {
		if(levelId > 0 && levelId <= sMaxLevelCnt) {
			return sLevelStars[levelId-1];
		}
		return 0;
	}

	public static void SetLevelStars(int levelId, int stars) {
		if(levelId > 0 && levelId <= sMaxLevelCnt) {
			sLevelStars[levelId-1] = Mathf.Max(stars, sLevelStars[levelId-1]);
		}
	}
}
