/*
 * Starts the game at the menu with chosen saved prefs, then drives it by calling handlers on named
 * objects and by clicks, and checks what the scene shows and what gets saved: the start page and
 * quitting, the daily reward and its streak, the free gift, the level page and its locks, the
 * shop, tasks with timers and invite codes, the sound game dial, guides, sharing and the rate
 * prompt. Prefs are set before Menu so start-up reads them, and Restart checks what survives into
 * a new run.
 */
using System;
using com.dorriza.plugin.mi;
using com.dorriza.plugin.miad;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu's jobs driven through the scenes as the player drives them, then the rules they rest on.
public class MenuJobTests : GameTest
{
	static string T(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	static bool On(string path) { return GameObject.Find(path) != null; }
	/// <summary>
	/// Transform.Find also finds inactive children, so activeInHierarchy decides between shown and
	/// hidden, where GameObject.Find would only see active objects.
	/// </summary>
	static bool On(string obj, string child) { Transform t = GameObject.Find(obj).transform.Find(child); return t != null && t.gameObject.activeInHierarchy; }
	// Runs frames for up to the given seconds, telling whether the object showed meanwhile.
	static bool Shows(string path, float seconds)
	{
		// Checks before each frame and stops at the first sighting, so even a brief appearance
		// counts; false only after the whole time has passed without one.
		for (float t = 0; t < seconds; t += Engine.FrameTime) { if (On(path)) return true; Engine.Frame(); }
		return false;
	}
	static int Items(ushort id) { return ItemMgr.mInstance.GetItemCnt(id); }
	/// <summary>
	/// Defaults to -1 so a missing key is not mistaken for 0.
	/// </summary>
	static int Pref(string key) { return PlayerPrefs.GetInt(key, -1); }
	static void Set(string key, int value) { PlayerPrefs.SetInt(key, value); }
	static string Stars(int m) { return Icon(m).Find("Stars").GetComponent<SpriteRenderer>().sprite.name; }
	static string Line(int route) { return GameObject.Find("MenuMgr/Level/LevelIconRoot/Route_" + route + "/SplitLine/StarCount").GetComponent<TextMesh>().text; }
	static string Scene() { return SceneManager.GetActiveScene().name; }
	/// <summary>
	/// Saves the passed level and then the stars of levels 1, 2 and on: Stars(2, 3, 2) passes two
	/// levels with 3 and 2 stars.
	/// </summary>
	static void Stars(int passed, params int[] stars)
	{
		Set("CurPassedLevel", passed);
		for (int i = 0; i < stars.Length; i++) Set("StarCnt_" + (i + 1), stars[i]);
	}
	static void Menu() { Player.Start(); Run("wait 5"); }
	static void LevelPage() { Menu(); OpenLevelPage(); }
	/// <summary>
	/// Takes the reward and closes the two item dialogs one after the other.
	/// </summary>
	static void TakeAward() { Run("call AwardMgr OnTakeAwardBtn", "call AwardMgr OnCloseBtn", "call AwardMgr OnCloseBtn"); }

	[Fact]
	public void StartPageShowsSerialGoesToLevelsAndQuits()
	{
		AwardTaken(0, 1);
		Menu();
		Assert.True(On("MenuMgr/Start") && !On("MenuMgr/Level"));
		Assert.Equal(GlobalData.sSerialNumber, T("StartUI/SerialNumber"));
		Run("call Start OnQuitBtn");
		Assert.True(On("GlobalObjs/QuitDialogCanvas"));
		Run("call GlobalObjs OnQuitCancelBtn");
		Assert.False(On("GlobalObjs/QuitDialogCanvas"));
		// After 0.6 seconds the start page is still up; the level page replaces it by 0.9 seconds.
		Run("call Start OnStartBtn", "wait 0.6");
		Assert.True(On("StartUI"));
		Run("wait 0.3");
		Assert.True(On("LevelUI") && !On("StartUI"));
		Assert.True(On("MenuMgr/Level") && !On("MenuMgr/Start"));
		Run("wait 1", "click 650 640", "call Level OnMenuReturnBtn", "wait 3");
		Assert.True(On("StartUI") && !On("LevelUI"));
		GlobalData.sCurPassedLevel = 4;
		// Confirming the quit saves the current passed level to prefs before asking the engine to
		// quit.
		Run("call Start OnQuitBtn", "call GlobalObjs OnQuitOKBtn");
		Assert.True(Engine.QuitRequested);
		Assert.Equal(4, Pref("CurPassedLevel"));
	}

	[Fact]
	public void DailyRewardGrantsBothItemsOnceADay()
	{
		Menu();
		Assert.True(On("AwardMgr/AwardCoverLayer") && On("AwardMgr/EveryDayTask/TakeAwardBtn"));
		int spins = Items(1), lasers = Items(2);
		Run("call AwardMgr OnTakeAwardBtn");
		// Taking the reward adds the first spin at once, and the first close adds the laser.
		Assert.Equal("1", T("AwardMgr/AwardDialog/ItemCount"));
		Assert.Equal(spins + 1, Items(1));
		Run("call AwardMgr OnCloseBtn");
		Assert.Equal(lasers + 1, Items(2));
		Run("call AwardMgr OnCloseBtn");
		Assert.False(On("AwardMgr/AwardCoverLayer") || On("AwardMgr/AwardDialog"));
		Assert.Equal(DateTime.Now.Day, Pref("LastAward_Day"));
		// The saved day and streak number are what the streak rules below read at the next start.
		Assert.Equal(1, Pref("LastAwardDayNumber"));

		Restart();
		Run("wait 5");
		// In a new run the same day shows the checkmark instead of the button, and no second spin
		// is given.
		Assert.True(On("AwardMgr/EveryDayTask/Checkmark"));
		Assert.False(On("AwardMgr/EveryDayTask/TakeAwardBtn") || On("AwardMgr/AwardCoverLayer"));
		Assert.Equal(spins + 1, Items(1));
	}

	[Fact]
	public void FreeGiftGrantsAnItemOfEachAndComesBackAfterTwentySeconds()
	{
		Menu();
		int spins = Items(1), lasers = Items(2);
		Run("call FreeGiftBag OnFreegiftbag");
		Assert.True(On("FreeGiftBag/GetPropsBg"));
		Run("call FreeGiftBag OnOkBtn", "wait 0.1");
		Assert.Equal(spins + 1, Items(1));
		Assert.Equal(lasers + 1, Items(2));
		Run("call FreeGiftBag OnCloseBtn", "call FreeGiftBag CloseFreegiftbag");
		Assert.False(On("FreeGiftBag/GetPropsBg") || On("FreeGiftBag/FreegiftbagBtn"));
		// Closing the gift counts one close for today.
		Assert.Equal(1, Pref("Numberoffreegiftpackagesavailable"));
		Run("wait 19");
		// The button is still away at 19 seconds and back by 20.5.
		Assert.False(On("FreeGiftBag/FreegiftbagBtn"));
		Run("wait 1.5");
		Assert.True(On("FreeGiftBag/FreegiftbagBtn"));
	}

	[Fact]
	public void LevelPageShowsSavesScrollsAndLoadsAnOpenLevel()
	{
		AwardTaken(0, 1);
		Stars(2, 3, 2);
		LevelPage();
		// Three and two stars make 5; the route line reads 15, the 20 stars level 11 needs minus
		// those 5.
		Assert.Equal("5", T("LevelUI/StarCount"));
		Assert.Equal("Stars_3", Stars(1));
		Assert.Equal("Stars_2", Stars(2));
		// Level 3 has no stars yet and carries the glow of the next level to play.
		Assert.False(Icon(3).Find("Stars").gameObject.activeSelf);
		Assert.Equal(Icon(3), GameObject.Find("CurLevelGlow").transform.parent);
		Assert.Equal("15", Line(1));

		Vector3 p = Camera.main.WorldToScreenPoint(Icon(3).position);
		float y = Icon(3).position.y;
		// A drag of 150 pixels down moves the icons 1.5 world units, and releasing a drag loads no
		// level.
		Run("press " + (int)p.x + " " + (int)p.y, "move " + (int)p.x + " " + ((int)p.y - 150), "move " + (int)p.x + " " + ((int)p.y - 150), "release " + (int)p.x + " " + ((int)p.y - 150), "wait 2");
		Assert.Equal(y - 1.5f, Icon(3).position.y, 2);
		Assert.True(On("LevelUI") && !On("LoadingCanvas"));
		// Level 4 lies beyond the next playable level, so clicking it loads nothing.
		ClickLevel(4);
		Run("wait 2");
		Assert.True(On("LevelUI") && !On("LoadingCanvas"));
		ClickLevel(2);
		Assert.True(Shows("LoadingCanvas", 1));
		Assert.Equal(2, GlobalData.sCurLevel);
		Run("wait 1");
		Assert.Equal("Game", Scene());
	}

	[Fact]
	public void ShopFailsUnpaidBuysPaidAndGivesAnItemOfEachForAnAd()
	{
		AwardTaken(0, 1);
		LevelPage();
		Run("call Level OnMenuShopBtn");
		Assert.True(On("ShopMgr/ShopCanvas"));
		ClickLevel(1);
		// With the shop over the level page, clicking a level loads nothing.
		Assert.False(Shows("LoadingCanvas", 1));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", T("ShopMgr/ShopCanvas/DiscountCountdown"));
		int spins = Items(1), lasers = Items(2), ads = MiADPlugin.AdsPlayed;
		Assert.Equal(spins.ToString(), T("ShopMgr/ShopCanvas/SpinCount"));
		// An unpaid purchase logs its failure, plays an ad and adds no spins.
		Run("call IAP_Spin5 OnClick", "wait 0.1");
		Assert.Contains("Buy Failed", Engine.Log);
		Assert.Equal(ads + 1, MiADPlugin.AdsPlayed);
		Assert.Equal(spins, Items(1));
		MiPlugin.PayAnswersPaid = true;
		Run("call IAP_Laser10 OnClick", "wait 0.1");
		Assert.Contains("Buy Success", Engine.Log);
		Assert.Equal(lasers + 10, Items(2));
		Assert.Equal((lasers + 10).ToString(), T("ShopMgr/ShopCanvas/LaserCount"));
		// The watch-ad button adds one of each item.
		Run("call ShopMgr OnWatchAdBtn", "wait 0.1");
		Assert.Equal(spins + 1, Items(1));
		Assert.Equal(lasers + 11, Items(2));
		Run("call ShopMgr OnReturnBtn");
		Assert.False(On("ShopMgr/ShopCanvas"));
	}

	/// <summary>
	/// Task names as the saved task state keys use them; TaskState reads a task's saved state
	/// number, or -1 when there is none.
	/// </summary>
	const string Pass5 = "通关第5关", Timed4 = "限时通关第4关", Invite = "邀请好友";
	static int TaskState(string task) { return Pref("Task:mState:" + task); }

	[Fact]
	public void TaskIsTriggeredAcceptedFinishedAndAwardedOnce()
	{
		AwardTaken(0, 1);
		Stars(1, 3);
		LevelPage();
		Assert.False(On("TaskCanvas/TaskButtonGroup/TaskButtonRoot"));
		// Finishing level 1 triggers the tasks and shows their button.
		TaskMgr.OnEvent("LevelFinish", "1");
		Run("wait 0.1");
		Assert.True(On("TaskCanvas/TaskButtonGroup/TaskButtonRoot"));
		Run("call TaskButtonGroup OnTaskButtonClicked", "call TaskButtonGroup OnCloseBtn", "call TaskButtonGroup OnTaskButtonClicked", "wait 0.1");
		Assert.Equal(TaskMgr.CurAvailableTaskList.Count, GameObject.Find("TaskCanvas/TaskButtonGroup/TaskMenuPanel/ItemRoot").transform.childCount);
		// The first task shows its progress as 1/5.
		Assert.Contains("1/5", Player.Dump("TaskMenuPrefab0"));
		Assert.True(On("TaskMenuPrefab0", "OkBtn") && On("TaskMenuPrefab1", "NextBtn"));
		Run("call TaskMenuPrefab0 OnOkBtn");
		Assert.Equal(ETaskState.Accepted, TaskMgr.CurAvailableTaskList[0].mState);

		TaskMgr.OnEvent("LevelFinish", "5");
		Run("wait 0.1");
		// Finishing level 5 completes the accepted task, state 4, and takes the award to state 5
		// with 2 of each item.
		Assert.Equal(4, TaskState(Pass5));
		Assert.True(On("TaskMenuPrefab0", "TakeAwardBtn"));
		int spins = Items(1), lasers = Items(2);
		Run("call TaskMenuPrefab0 OnTakeAwardBtn");
		Assert.Equal(5, TaskState(Pass5));
		Assert.Equal(spins + 2, Items(1));
		Assert.Equal(lasers + 2, Items(2));
		Assert.Equal("2", T("TaskAwardPanel/TaskAwardUI/ItemCount"));
		Run("call TaskAwardPanel OnCloseBtn");
		// The first close still leaves the award panel up; it hides on the second.
		Assert.True(On("TaskAwardPanel/TaskAwardUI"));
		Run("call TaskAwardPanel OnCloseBtn");
		Assert.False(On("TaskAwardPanel/TaskAwardUI"));
		TaskMgr.OnEvent("LevelFinish", "5");
		Run("wait 0.1");
		// Another level-5 finish changes nothing once the award is taken.
		Assert.Equal(5, TaskState(Pass5));
		Assert.Equal(spins + 2, Items(1));
	}

	[Fact]
	public void SoundGameGrantsTheFirstItemAtOneHundredTurns()
	{
		Set("SG:CurRotationCount", 99);
		Menu();
		Assert.Equal("99", T("SoundGame/SoundGameUI/RotationCount"));
		int spins = Items(1);
		Run("call SoundGame OnClickSoundGameRect");
		Assert.Equal(Guide("引导-声控"), T("GuideMgr/GuideCanvas/GuideText"));
		// Over these 28 seconds the dial turns once, reaching 100, which gives a spin, resets the
		// dial to 0 and moves to item index 1.
		Run("wait 28");
		Assert.Equal(spins + 1, Items(1));
		Assert.Equal("0", T("SoundGame/SoundGameUI/RotationCount"));
		Assert.Equal(1, Pref("SG:CurAwardCount"));
		Assert.Equal(1, Pref("SG:CurItemIdx"));
	}

	// Only the third menu entry of a run asks: No hides the dialog, Yes (in a new run) opens the store.
	[Fact]
	public void RateDialogOnTheThirdMenuEntryOpensTheStore()
	{
		Menu();
		// The first two menu entries of a run do not ask, the third does, and after No the fourth
		// does not either.
		Assert.False(Shows("RateMgr/RateUI", 1));
		Run("scene Menu");
		Assert.False(Shows("RateMgr/RateUI", 1));
		Run("scene Menu");
		Assert.True(Shows("RateMgr/RateUI", 1));
		Run("call RateMgr OnNoBtn");
		Assert.False(On("RateMgr/RateUI"));
		Run("scene Menu");
		Assert.False(Shows("RateMgr/RateUI", 1));
		Restart();
		// In a new run the start counts as the first entry, so two scene loads reach the third,
		// where Yes opens the store and saves the rated flag.
		Run("wait 5", "scene Menu", "wait 1", "scene Menu", "wait 1", "call RateMgr OnYesBtn");
		Assert.False(On("RateMgr/RateUI"));
		Assert.Equal(new[] { "http://app.mi.com/" }, Engine.OpenedUrls);
		Assert.Equal(1, Pref("IsRated"));
	}

	static string Guide(string name)
	{
		// Finds the guide by name and returns entry 1 of its description strings, or null if no
		// guide has that name.
		foreach (var g in StaticData.StaticDataMgr.mInstance.mGuideDataMap.Values)
			if (g.mGuideName == name) return StaticData.StaticDataMgr.mInstance.mStringsDataMap[g.mDesc].mStrings[1];
		return null;
	}

	[Fact]
	public void LevelGuideShowsWithNoStarsAndClosesOnATapAfterASecond()
	{
		AwardTaken(0, 1);
		Menu();
		Run("call Start OnStartBtn", "wait 0.8");
		Assert.Equal(Guide("引导-关卡界面提示"), T("GuideMgr/GuideCanvas/GuideText"));
		// A tap before a second has passed leaves the guide open; the next one closes it and saves
		// the guide as shown.
		Run("click 650 900");
		Assert.True(On("GuideMgr/GuideCanvas"));
		Run("wait 1", "click 650 900");
		Assert.False(On("GuideMgr/GuideCanvas"));
		Assert.Equal(1, Pref("guide:引导-关卡界面提示"));
	}

	[Fact]
	public void ShareOpensTheChannelUrlAndLeaderboardDoesNothing()
	{
		AwardTaken(0, 1);
		Menu();
		// The leaderboard button opens no address and stays on the start page.
		Run("call Start OnClickGameCenterBtn", "wait 2");
		Assert.Empty(Engine.OpenedUrls);
		Assert.True(On("StartUI"));
		OpenLevelPage();
		Run("call Level OnMenuShareBtn");
		Assert.Equal(new[] { "http://app.mi.com/" }, Engine.OpenedUrls);
	}

	[Fact]
	public void ShowOnceUnlockGuideStaysClosed()
	{
		AwardTaken(0, 1);
		Stars(10, 3);
		Menu();
		Run("call Start OnStartBtn", "wait 0.8");
		Assert.Equal(Guide("引导-关卡解锁提示"), T("GuideMgr/GuideCanvas/GuideText"));
		// After the unlock guide has been closed, leaving and entering the level page again does
		// not show it.
		Run("wait 1", "click 650 900", "call Level OnMenuReturnBtn", "wait 3", "call Start OnStartBtn", "wait 3");
		Assert.False(On("GuideMgr/GuideCanvas"));
	}

	// Rules: the daily reward streak (the last claim's date and streak number saved before start-up).
	[Fact]
	public void Streak_NextDayGrantsTheFollowingDay()
	{
		AwardTaken(1, 3);
		Menu();
		// A claim yesterday on day 3 makes today day 4 with 4 of each item, and tomorrow day 5.
		Assert.Equal("4", T("AwardMgr/EveryDayTask/SpinCount"));
		Assert.Equal("5", T("AwardMgr/EveryDayTask/TomorrowSpinCount"));
		int spins = Items(1), lasers = Items(2);
		TakeAward();
		Assert.Equal(spins + 4, Items(1));
		Assert.Equal(lasers + 4, Items(2));
		Assert.Equal(4, Pref("LastAwardDayNumber"));
	}

	[Fact]
	public void Streak_TwoDaysGapRestartsAtDayOne()
	{
		AwardTaken(2, 3);
		Menu();
		// A gap of two days resets the streak to day 1.
		Assert.Equal("1", T("AwardMgr/EveryDayTask/SpinCount"));
		int spins = Items(1);
		TakeAward();
		Assert.Equal(spins + 1, Items(1));
		Assert.Equal(1, Pref("LastAwardDayNumber"));
	}

	[Fact]
	public void Streak_DaySevenGrantsSevenAndWrapsToDayOne()
	{
		AwardTaken(1, 6);
		Menu();
		Assert.Equal("7", T("AwardMgr/EveryDayTask/SpinCount"));
		Assert.Equal("1", T("AwardMgr/EveryDayTask/TomorrowSpinCount"));
		int lasers = Items(2);
		TakeAward();
		Assert.Equal(lasers + 7, Items(2));
		// Day 7 gives 7 of each and saves 0, so tomorrow is shown as day 1.
		Assert.Equal(0, Pref("LastAwardDayNumber"));
		Restart();
		Run("wait 5");
		Assert.Equal("7", T("AwardMgr/EveryDayTask/LaserCount"));
		Assert.Equal("1", T("AwardMgr/EveryDayTask/TomorrowLaserCount"));
		// Day seven taken, and the app quits before the second item's dialog closes: the next day is day one.
		AwardTaken(1, 6);
		Restart();
		Run("wait 5", "call AwardMgr OnTakeAwardBtn");
		// Dates whatever streak number the interrupted claim saved one day back, as the other
		// streak tests do.
		AwardTaken(1, Pref("LastAwardDayNumber"));
		Restart();
		Run("wait 5");
		Assert.Equal("1", T("AwardMgr/EveryDayTask/SpinCount"));
	}

	// Rules: free-gift closes, five a day.
	static void GiftCloses(int daysAgo, int closes)
	{
		DateTime d = DateTime.Now.AddDays(-daysAgo);
		// Dates the gift closes daysAgo days back and saves how many there were.
		Set("GetfreeProps_Year", d.Year); Set("GetfreeProps_Month", d.Month); Set("GetfreeProps_Day", d.Day);
		Set("Numberoffreegiftpackagesavailable", closes);
	}

	[Fact]
	public void Gift_TheFifthCloseOfADayKeepsTheButtonAway()
	{
		GiftCloses(0, 4);
		Menu();
		Run("call FreeGiftBag CloseFreegiftbag", "wait 30");
		Assert.False(On("FreeGiftBag/FreegiftbagBtn"));
		// The fifth close of a day brings the count to 5 and the button stays away well past 20
		// seconds.
		Assert.Equal(5, Pref("Numberoffreegiftpackagesavailable"));
	}

	[Fact]
	public void Gift_ANewDayResetsTheCloses()
	{
		GiftCloses(1, 5);
		Menu();
		// A count saved yesterday is reset to 0 at start-up and the date moves to today.
		Assert.Equal(0, Pref("Numberoffreegiftpackagesavailable"));
		Assert.Equal(DateTime.Now.Day, Pref("GetfreeProps_Day"));
		Run("call FreeGiftBag CloseFreegiftbag", "wait 21");
		Assert.True(On("FreeGiftBag/FreegiftbagBtn"));
	}

	// Rules: the lock table (level 11 needs 20 stars, level 21 needs 45) and the split lines.
	[Fact]
	public void Lock_NineteenStarsKeepLevelElevenLocked()
	{
		AwardTaken(0, 1);
		// Six levels of 3 and one of 1 make 19 stars, one short of 20, so the line reads 1.
		Stars(10, 3, 3, 3, 3, 3, 3, 1);
		LevelPage();
		Assert.False(UnlockMgr.IsUnlocked(1));
		Assert.Equal("1", Line(1));
		ClickLevel(11);
		Assert.False(Shows("LoadingCanvas", 2));
	}

	[Fact]
	public void Lock_TwentyStarsOpenLevelElevenAndTheNextLineNeedsFortyFive()
	{
		AwardTaken(0, 1);
		// With 20 stars route 1's line is hidden and route 2's reads 25, the 45 it needs minus 20.
		Stars(10, 3, 3, 3, 3, 3, 3, 2);
		LevelPage();
		Assert.True(UnlockMgr.IsUnlocked(1) && !UnlockMgr.IsUnlocked(2));
		Assert.False(On("MenuMgr/Level/LevelIconRoot/Route_1/SplitLine/StarCount"));
		Assert.Equal("25", Line(2));
		ClickLevel(11);
		Assert.True(Shows("LoadingCanvas", 2));
		Assert.Equal(11, GlobalData.sCurLevel);
	}

	// Rules: task states on trigger, finish and time-out (online and offline), and the invite code.
	static void SavedTimedTask(double left, int offlineSeconds)
	{
		// Saves the timed task as running (state 2), with the seconds left and the moment it went
		// offline as a binary DateTime.
		Set("Task:mState:" + Timed4, 2);
		CryptoPrefs.SetDouble("Task:mLeftTime:" + Timed4, left);
		CryptoPrefs.SetLong("Task:offLineTime:" + Timed4, DateTime.Now.AddSeconds(-offlineSeconds).ToBinary());
	}
	static double LeftTime() { return CryptoPrefs.GetDouble("Task:mLeftTime:" + Timed4, 0); }

	[Fact]
	public void Task_TimedTaskFailsWhenItsMinuteRunsOut()
	{
		AwardTaken(0, 1);
		LevelPage();
		// Finishing level 3 leaves the timed task at state 0; finishing level 2 starts its minute.
		TaskMgr.OnEvent("LevelFinish", "3");
		Assert.Equal(0, TaskState(Timed4));
		TaskMgr.OnEvent("LevelFinish", "2");
		Run("wait 30");
		Assert.Equal(2, TaskState(Timed4));
		Assert.InRange(LeftTime(), 29, 31);
		Run("wait 31");
		// Past 60 seconds it fails (state 6) without an exception, and a later level-4 finish
		// cannot revive it.
		Assert.Equal(6, TaskState(Timed4));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception: "));
		TaskMgr.OnEvent("LevelFinish", "4");
		Assert.Equal(6, TaskState(Timed4));
	}

	[Fact]
	public void Task_OfflineTimeCountsDownATimedTask()
	{
		SavedTimedTask(50, 20);
		Menu();
		Assert.Equal(2, TaskState(Timed4));
		// 50 seconds minus 20 offline minus the 5 seconds Menu waits leaves about 25.
		Assert.InRange(LeftTime(), 24, 26);
	}

	[Fact]
	public void Task_OfflineTimeBeyondTheLimitFailsATimedTask()
	{
		SavedTimedTask(50, 600);
		Menu();
		// 600 seconds offline is more than the 50 left, so the task has failed by the time the
		// menu loads.
		Assert.Equal(6, TaskState(Timed4));
	}

	static void EnterInviteCode(string code)
	{
		// Taps the field to focus it before typing, and checks that the text arrived before
		// submitting with Next.
		Tap(GameObject.Find("CodeInput").transform.position);
		Run("type " + code);
		Assert.Equal(code, GameObject.Find("CodeInput").GetComponent<InputField>().text);
		Run("call TaskMenuPrefab1 OnNextBtn");
	}
	static void OpenInvitePage()
	{
		AwardTaken(0, 1);
		LevelPage();
		TaskMgr.OnEvent("LevelFinish", "1");
		// Finishing level 1 lists the tasks; Next on the second entry opens its invite code page
		// with the tip hidden.
		Run("wait 0.1", "call TaskButtonGroup OnTaskButtonClicked", "call TaskMenuPrefab1 OnNextBtn");
		Assert.True(On("TaskMenuPrefab1", "InviteCodePage") && !On("TaskMenuPrefab1", "InviteCodePage/InvalidCodeTip"));
	}

	[Fact]
	public void Invite_OwnSerialAndAMalformedCodeShowTheTip()
	{
		OpenInvitePage();
		EnterInviteCode(GlobalData.sSerialNumber);
		Assert.True(On("TaskMenuPrefab1", "InviteCodePage/InvalidCodeTip"));
		// Going back and forward hides the tip again, and a refused code leaves the task accepted.
		Run("call TaskMenuPrefab1 OnPreviousBtn", "call TaskMenuPrefab1 OnNextBtn");
		Assert.False(On("TaskMenuPrefab1", "InviteCodePage/InvalidCodeTip"));
		EnterInviteCode("00000000A");
		Assert.True(On("TaskMenuPrefab1", "InviteCodePage/InvalidCodeTip"));
		Assert.Equal(ETaskState.Accepted, TaskMgr.CurAvailableTaskList[1].mState);
	}

	[Fact]
	public void Invite_AnotherPlayersSerialFinishesTheTask()
	{
		OpenInvitePage();
		Assert.NotEqual("000000000", GlobalData.sSerialNumber);
		EnterInviteCode("000000000");
		// A code other than the player's own serial is accepted and finishes the task, state 4.
		Assert.False(On("TaskMenuPrefab1", "InviteCodePage/InvalidCodeTip"));
		Assert.Equal(4, TaskState(Invite));
		Assert.True(On("TaskMenuPrefab1", "TakeAwardBtn"));
	}

	// Rules: the sound game's thresholds 100, 200, 300, three awards a day, offline turns.
	static void SoundSaved(int turns, int awards, int daysAgo)
	{
		Set("SG:CurRotationCount", turns);
		Set("SG:CurAwardCount", awards);
		// The item index alternates with the award count: the next award after one is a laser,
		// after two a spin.
		Set("SG:CurItemIdx", awards % 2);
		CryptoPrefs.SetLong("SG:LastAwardTime", DateTime.Now.AddDays(-daysAgo).ToBinary());
	}

	[Fact]
	public void Sound_SecondAwardWaitsForTwoHundredTurns()
	{
		SoundSaved(150, 1, 0);
		Menu();
		int lasers = Items(2);
		Run("wait 28");
		Assert.Equal("151", T("SoundGame/SoundGameUI/RotationCount"));
		// One turn in 28 seconds brings 150 to 151; 151 / 200 is 0.755, so progress is measured
		// against the second threshold, and no laser is given yet.
		Assert.Equal(0.755f, GameObject.Find("SoundGame/SoundGameUI/Progress").GetComponent<Slider>().value, 3);
		Assert.Equal(lasers, Items(2));
	}

	[Fact]
	public void Sound_ThirdAwardAtThreeHundredReachesTheDailyCap()
	{
		SoundSaved(299, 2, 0);
		Menu();
		int spins = Items(1);
		Run("wait 28");
		Assert.Equal(spins + 1, Items(1));
		Assert.Equal(3, Pref("SG:CurAwardCount"));
		// The third award is a spin at 300, and reaching the daily cap of three hides the dial.
		Assert.False(On("SoundGame/SoundGameUI"));
	}

	[Fact]
	public void Sound_CappedTodayStaysHidden()
	{
		SoundSaved(50, 3, 0);
		Menu();
		Assert.False(On("SoundGame/SoundGameUI"));
	}

	[Fact]
	public void Sound_ANewDayReopensACappedGame()
	{
		SoundSaved(50, 3, 1);
		Menu();
		Assert.Equal("50", T("SoundGame/SoundGameUI/RotationCount"));
		// A cap from yesterday is reset at start-up while the turns are kept.
		Assert.Equal(0, Pref("SG:CurAwardCount"));
	}

	// Quitting takes the scene down, so the dial saves its turns and quit time; two hours away credit ten turns.
	[Fact]
	public void Sound_QuitKeepsTheTurnsAndTwoHoursAwayCreditTen()
	{
		AwardTaken(0, 1);
		Set("SG:CurRotationCount", 40);
		Menu();
		Run("wait 28", "call Start OnQuitBtn", "call GlobalObjs OnQuitOKBtn");
		Assert.Null(GameObject.Find("SoundGame"));
		// Moves the saved quit time two hours earlier: 40 turns plus one turned before quitting
		// plus 10 for the two hours give 51.
		CryptoPrefs.SetLong("SG:QuitTime", DateTime.FromBinary(CryptoPrefs.GetLong("SG:QuitTime", 0)).AddHours(-2).ToBinary());
		PlayerPrefs.Save();
		Restart();
		Run("wait 5");
		Assert.Equal("51", T("SoundGame/SoundGameUI/RotationCount"));
	}

	// Rules: a rated player is never asked.
	[Fact]
	public void Rate_ARatedPlayerIsNeverAsked()
	{
		Set("IsRated", 1);
		Menu();
		// Two further menu entries would be the third of the run, yet a rated player still sees no
		// dialog.
		Run("scene Menu", "scene Menu");
		Assert.False(Shows("RateMgr/RateUI", 1));
	}
}
