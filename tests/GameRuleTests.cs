/*
 * Checks the rules behind the level flows by calling GameMap and GameLogic directly inside a
 * running level, usually after stopping the core, emptying the board and placing balls by id, so
 * that neighbour lists, links, star thresholds, praise, the shot queue and the lock check can be
 * compared with exact values.
 */
using System.Collections.Generic;
using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

// The rules the level's jobs rest on: the board's slots and links, the colour pool, stars, misses, praise, locks.
public class GameRuleTests : LevelTest
{
	/// <summary>
	/// Parses the id and creates a colour ball of the given colour in that slot.
	/// </summary>
	static void Put(GameMap map, string id, EColorType colour)
	{
		int l, p, i;
		GameMap.ParseBallID(id, out l, out p, out i);
		map.CreateANewBall(EBallType.Color, colour, l, p, i);
	}

	/// <summary>
	/// Drops the first five characters of each object name, leaving the ball id, and sorts the ids
	/// so the arrays compare.
	/// </summary>
	static string[] Ids(IEnumerable<Ball> balls) { return balls.Select(b => b.name.Substring(5)).OrderBy(n => n).ToArray(); }

	[Fact]
	public void NeighboursAndLinksWrapAcrossPhaseBoundaries()
	{
		Enter(1, 2);
		StillCore();
		GameMap map = Map;
		map.DeleteAllBalls();
		// With the flag set, empty slots are listed too: 0_5_1's list holds 0_0_0, and 1_0_0's
		// holds 1_5_2 and 2_5_3, so the last phase borders phase 0 on every layer.
		Assert.Equal(new[] { "0_5_0", "0_0_0", "1_5_1", "1_5_2" }, map.GetNeibourBalls(0, 5, 1, true));
		Assert.Equal(new[] { "1_5_2", "1_0_1", "2_5_3", "2_0_1", "2_0_0", "0_0_0" }, map.GetNeibourBalls(1, 0, 0, true));
		Assert.Equal(new[] { "1_5_1", "1_0_0", "2_5_2", "2_5_3", "0_5_1", "0_0_0" }, map.GetNeibourBalls("1_5_2", true));
		// A slot's own position maps back to its id.
		Assert.Equal("1_5_2", map.GetBallIDByPosition(map.GetBallLocalPosition(1, 5, 2)));

		foreach (string id in new[] { "0_5_1", "1_5_2", "1_0_0", "2_0_1", "2_3_0" }) Put(map, id, EColorType.Red);
		// Without the flag only filled neighbours are listed.
		Assert.Equal(new[] { "1_0_0", "0_5_1" }, map.GetNeibourBalls("1_5_2"));
		// The chain 0_5_1, 1_5_2, 1_0_0, 2_0_1 is linked, while 2_3_0 touches none of them and is
		// unlinked.
		Assert.Equal(new[] { "0_5_1", "1_0_0", "1_5_2", "2_0_1" }, Ids(map.GetLinkedBalls()));
		Assert.Equal(new[] { "2_3_0" }, Ids(map.GetUnlinkedBalls()));
		map.DeleteBall("1_5_2");
		// Deleting 1_5_2 breaks the chain, so 1_0_0 and 2_0_1 become unlinked too.
		Assert.Equal(new[] { "1_0_0", "2_0_1", "2_3_0" }, Ids(map.GetUnlinkedBalls()));
	}

	[Fact]
	public void StarsCountTheTruncatedThresholdsAtOrAboveTheBallsLeftAndAtLeastOne()
	{
		Enter(11);
		GameLogic logic = Logic;
		GameLogic.SetMapBallCount(25);
		// Level 11's thresholds for 25 balls are 20, 10 and 2.
		Assert.Equal(new[] { 20, 10, 2 }, logic.mStarBallCount);
		var changes = new List<object>();
		EventMgr.AddEventHandler("StarChanged", changes.Add);
		var stars = new List<int>();
		foreach (int left in new[] { 25, 20, 11, 10, 2, 0, 21 })
		{
			// Stars are the number of thresholds at or above the balls left, but at least one: 25
			// left gives 0, raised to 1; 10 gives 2; 2 gives 3.
			logic.UpdateStars(left);
			stars.Add(logic.mCurStar);
		}
		Assert.Equal(new[] { 1, 1, 1, 2, 3, 3, 1 }, stars);
		// The rises to 2 and 3 and the fall back to 1 account for the last three events; the first
		// Increase comes before them.
		Assert.Equal(new object[] { "Increase", "Increase", "Increase", "Decrease" }, changes);
	}

	[Fact]
	public void AMissAdvancesTheQueueAndWithTheQueueEmptyPenaltyBallsFlyInAndItRefills()
	{
		Enter(1, 2);
		var counts = new List<int>();
		for (int i = 0; i < 5; i++)
		{
			// Each shot at (100, 500) goes to the left wall and misses, taking one ball from the
			// queue.
			Shoot(100, 500);
			Until(() => GameObject.Find("FlyBall") == null, 4);
			Run("wait 0.1");
			counts.Add(Shooter.QueueCount);
			if (i < 4) Run("wait 1");
		}
		// The fifth miss empties the queue, so three penalty balls fly in and the queue refills to
		// 5.
		Assert.Equal(new[] { 4, 3, 2, 1, 5 }, counts);
		Assert.Equal(3, Object.FindObjectsOfType<PunishBall>().Length);
		Assert.Equal(12, Map.GetBallCount());
		Run("wait 3");
		Assert.Empty(Object.FindObjectsOfType<PunishBall>());
		// Once the penalty balls land they join the board, taking 12 balls to 15.
		Assert.Equal(15, Map.GetBallCount());
		Assert.Equal(5, Shooter.QueueCount);
	}

	static void StillCore()
	{
		// Freezing and resetting the core keeps the slots in their unrotated places, so the slot
		// list and a shot up the middle line up.
		Rigidbody core = Map.GetCenter().GetComponent<Rigidbody>();
		core.freezeRotation = true;
		core.angularVelocity = Vector3.zero;
		core.transform.rotation = Quaternion.identity;
	}

	// Green balls from the bottom of the still core outwards; the shot up joins them.
	static readonly string[] sSlots = { "0_3_0", "0_2_1", "0_3_1", "0_2_0", "0_4_0", "0_1_1", "0_4_1", "0_1_0", "0_5_0", "0_0_1", "0_5_1",
		"0_0_0", "1_0_0", "1_0_1", "1_5_2", "1_0_2", "1_5_1", "1_1_0", "1_5_0" };

	[Theory]
	[InlineData(5, new[] { 0, 0, 0 })]
	[InlineData(6, new[] { 1, 0, 0 })]
	[InlineData(19, new[] { 0, 0, 1 })]
	public void PraiseCountsSevenTwelveAndTwentyBallsCleared(int onBoard, int[] praise)
	{
		Enter(1, 2);
		StillCore();
		Map.DeleteAllBalls();
		foreach (string id in sSlots.Take(onBoard)) Put(Map, id, EColorType.Green);
		Shoot(360, 640);
		Run("wait 3");
		Assert.Equal(0, Map.GetBallCount());
		Assert.Equal(praise, Logic.mComplimentCount);
	}

	[Theory]
	[InlineData(0, 11, "Menu")]
	[InlineData(21, 21, "Game")]
	public void ContinueOpensTheNextLevelOnlyBelowTheFirstLockedLevel(int stars, int firstLocked, string scene)
	{
		// Three stars on each of stars / 3 levels: 0 stars leaves the next lock at level 11, while
		// 21 stars open level 11 and move the first lock to 21.
		for (int level = 1; level <= stars / 3; level++) PlayerPrefs.SetInt("StarCnt_" + level, 3);
		Enter(10);
		Logic.mGameResult = EGameResult.Win;
		Logic.ChangeState("Result", "");
		Assert.Equal(firstLocked, UnlockMgr.GetNextLevelLockData(10).mLockParam1);
		Until(() => Shown("WinContinueBtn"), 6);
		Run("call Result OnContinueButton");
		// The locked-level tip appears only when Continue cannot open level 11, and the game then
		// returns to the menu with level 10 kept.
		Assert.Equal(scene == "Menu", Tip("NextLevelLockedTip").gameObject.activeSelf);
		Run("wait 4");
		Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(scene == "Menu" ? 10 : 11, GlobalData.sCurLevel);
	}

	[Fact]
	public void BelowThreeStarsTheCoreFirstShowsTheThreeStarTipThenWinsAndAnAdGivesThreeStars()
	{
		Enter(2, 1);
		StillCore();
		// Deleting the lower half of the board leaves few enough balls for 2 stars.
		foreach (Ball b in Map.mBallDic.Values.Where(b => b.transform.position.y < 0f).ToList()) Map.DeleteBall(b);
		Logic.UpdateStars(Map.GetComboableBallCount());
		Assert.Equal(2, Logic.mCurStar);
		Shoot(360, 640);
		Until(() => Shown("TipOf3StarsCanvas"), 2);
		// Below three stars, the first core hit shows the three-star tip instead of winning, and
		// the count of times it has been shown is saved.
		Assert.Equal(1, CryptoPrefs.GetInt("TipOf3StarsShowCount", 0));
		Run("call TipOf3Stars OnCloseBtn");
		// A close right away is ignored; the one after 2.1 seconds works, and the shot was spent
		// without a result.
		Assert.True(Shown("TipOf3StarsCanvas"));
		Run("wait 2.1", "call TipOf3Stars OnCloseBtn", "wait 1");
		Assert.False(Shown("TipOf3StarsCanvas"));
		Assert.Equal(4, Shooter.QueueCount);
		Assert.Equal(EGameResult.NotYet, Logic.mGameResult);

		Shoot(360, 640);
		Until(() => Logic.mGameResult == EGameResult.Win, 2);
		// The second core hit wins with 2 stars and 200 points; watching the ad raises the level
		// to 3 stars.
		Assert.Equal(2, GlobalData.GetLevelStars(2));
		Assert.Equal(200, GlobalData.GetLevelScore(2));
		Until(() => Shown("WatchAdGet3StarsBtn"), 8);
		Run("call Result OnClickWatchAdGet3StarsBtn", "wait 0.1");
		Assert.Equal(3, GlobalData.GetLevelStars(2));
		Until(() => Shown("WinRestartBtn"), 8);
		Run("call Result OnRestartButton", "wait 3");
		Assert.True(Shown("GameLogic/Game"));
		Assert.Equal(EGameResult.NotYet, Logic.mGameResult);
		// Restart reloads level 2 with all 30 balls.
		Assert.Equal(30, Map.GetBallCount());
	}
}
