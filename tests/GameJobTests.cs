/*
 * Gives level tests a way to reach a level as a player would (saved progress, start-up, a click on
 * the level page), to read the Game scene by object name, to step frames until a condition holds
 * and to aim a shot that hits a chosen ball on the spinning core. GameJobTests plays whole flows
 * through it: the ready screen, aiming and firing, clearing the board, special balls, winning and
 * losing, items and the in-game menu. Steps share state only through scene objects, GameLogic,
 * ItemMgr and saved prefs, so the order of waits and calls inside each test matters.
 */
using System;
using System.Linq;
using com.dorriza.plugin.mi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Playing a level: what the player's input does to the Game scene, shared by the job and rule tests.
public abstract class LevelTest : GameTest
{
	// Clicks level n on the level page as the player does (the levels before it passed, and past level 10 the 21
	// stars that open route 2).
	protected void Open(int level)
	{
		AwardTaken();
		// Marks every earlier level as passed: Open(3) saves 2.
		PlayerPrefs.SetInt("CurPassedLevel", level - 1);
		// Three stars on each of levels 1 to 7 give the 21 stars; for level 10 or lower the loop
		// body never runs.
		for (int i = 1; i <= 7 && level > 10; i++) PlayerPrefs.SetInt("StarCnt_" + i, 3);
		Player.Start();
		// Start-up needs these seconds before the level page can be opened.
		Run("wait 8");
		OpenLevelPage();
		ClickLevel(level);
	}

	// Enters level n, closing the guides shown at its start.
	protected void Enter(int level, int guides = 0)
	{
		Open(level);
		Run("wait 4.5");
		// Each guide gets a second before the tap at the centre, since the menu tests show a guide
		// ignoring taps made earlier than that.
		for (int i = 0; i < guides; i++) Run("wait 1", "click 360 640");
		Run("wait 0.5");
	}

	protected static GameMap Map { get { return GameObject.Find("GameMap").GetComponent<GameMap>(); } }
	protected static GameLogic Logic { get { return GameLogic.mInstance; } }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	protected static string SpriteOf(string name) { return Colour(GameObject.Find(name)); }
	protected static Text Tip(string name) { return GameObject.Find(name).GetComponent<UseItemTip>().m_TipText; }
	protected static int Items(ushort id) { return ItemMgr.mInstance.GetItemCnt(id); }

	protected static string Colour(GameObject go) { return go.GetComponent<SpriteRenderer>().sprite.texture.name; }
	protected static void Shoot(int x, int y) { Run("press " + x + " " + y, "release " + x + " " + y); }

	// Frames until the condition holds, at most the given seconds.
	protected static void Until(Func<bool> done, float seconds)
	{
		// Counts 60 frames per second of the limit and checks before every frame: a 2-second limit
		// allows up to 120 frames.
		for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Frame();
		// Checked once more after the loop, so a timeout fails with "timed out" instead of running
		// on.
		Assert.True(done(), "timed out");
	}

	// The first ball or core a ball flying from one point to another would touch.
	static GameObject FirstHit(Vector3 from, Vector3 to)
	{
		// A sphere of radius 0.32 swept along the segment against the Ball and BallCenter layers;
		// the hits are sorted by distance because the cast does not return them in order.
		RaycastHit[] hits = Physics.SphereCastAll(from, 0.32f, to - from, (to - from).magnitude, LayerMask.GetMask("Ball", "BallCenter"));
		return hits.Length == 0 ? null : hits.OrderBy(h => h.distance).First().collider.gameObject;
	}

	// Waits until a ball fired at the target, straight or off a side wall, would touch it first (led by the core's
	// spin over the flight), then fires.
	protected static void ShootAt(Ball target)
	{
		// The battery sits at (0, -4.8), the start point the aiming-line test also checks; the
		// walls are at x 3.6 and -3.6.
		Vector3 battery = new Vector3(0f, -4.8f, 0f), aim = Vector3.zero;
		Transform core = Map.GetCenter().transform;
		Until(() => {
			// Tries a straight shot and then a bank off each side wall; each try makes two passes,
			// so the second uses a flight time measured to the already predicted target position.
			foreach (float wall in new[] { 0f, 3.6f, -3.6f })
			{
				Vector3 p = target.transform.position;
				for (int i = 0; i < 2; i++)
				{
					p.z = 0f;
					// For a bank shot the target is mirrored in the wall and the aim is where the
					// line to the mirror meets the wall: with the wall at 3.6 and p at (1.2, 1.2)
					// the mirror x is 6.0, the factor 0.6, and the aim (3.6, -1.2).
					aim = wall == 0f ? p : battery + (new Vector3(2f * wall - p.x, p.y, 0f) - battery) * (wall / (2f * wall - p.x));
					float t = ((aim - battery).magnitude + (p - aim).magnitude) / FlyBall.FLY_SPEED;
					// The core's spin in radians per second times the flight time gives the angle,
					// which rotates the target's current offset from the core to where it will be
					// when the ball arrives.
					p = core.position + Quaternion.Euler(0f, 0f, core.GetComponent<Rigidbody>().angularVelocity.z * t * Mathf.Rad2Deg) * (target.transform.position - core.position);
				}
				// A straight shot counts only if the target is the first thing touched; a bank
				// shot also needs the leg to the wall to be clear.
				if (wall == 0f ? FirstHit(battery, p) == target.gameObject : FirstHit(battery, aim) == null && FirstHit(aim, p) == target.gameObject) return true;
			}
			return false;
		}, 30);
		// Until evaluates the condition once more after its loop, so aim holds that last passing
		// result; scaling by 0.9 keeps the direction but moves the tap off the wall line, turning
		// world x 3.6 into pixel 684 instead of 720.
		aim = battery + (aim - battery) * 0.9f;
		// Maps world units to pixels at 100 per unit around (360, 640).
		Shoot(Mathf.RoundToInt(360 + 100 * aim.x), Mathf.RoundToInt(640 + 100 * aim.y));
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		// Converting to Vector2 drops z, so only x and y are compared.
		Assert.True(Vector2.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
	}
}

// A level played frame by frame through the player's input.
public class GameJobTests : LevelTest
{
	[Fact]
	public void ReadyShowsTheLevelThenGameLoadsTheMapAndSpinsTheCore()
	{
		// Stars of 3 and 2 on the first two levels make the total of 5 shown on the ready screen.
		PlayerPrefs.SetInt("StarCnt_1", 3);
		PlayerPrefs.SetInt("StarCnt_2", 2);
		Open(3);
		Until(() => Shown("GameLogic/Ready"), 3);
		Run("wait 0.1");
		Assert.True(Shown("SceneBg/Bg_1(Clone)/Fish_1"));
		// During the ready state the level number and background are shown but the map is not yet
		// built.
		Assert.Null(GameObject.Find("GameMap"));
		Assert.Equal("003", Text("LevelNumber"));
		Assert.Equal("5", Text("TotalStar"));

		Run("wait 1");
		Assert.True(Shown("GameLogic/Game"));
		Assert.False(Shown("LevelNumber"));
		Assert.Equal(42, Map.GetBallCount());
		// Level 3's 42 balls give the star thresholds 33, 21 and 8.
		Assert.Equal(new[] { 33, 21, 8 }, Logic.mStarBallCount);
		Assert.True(Shown("Star3"));
		Assert.NotEqual(0f, Map.GetCenter().GetComponent<Rigidbody>().angularVelocity.z);
		// The colours are compared in enum order, so the order in which the map lists them does
		// not matter.
		Assert.Equal(new[] { EColorType.Green, EColorType.Red, EColorType.Purple, EColorType.Yellow }, Map.GetBallsColorList().OrderBy(c => c));
	}

	[Fact]
	public void PressAimsAndRotatesTheCannonReleaseFiresTheNextColourAndTheLaserBounces()
	{
		PlayerPrefs.SetInt("StarCnt_1", 3);
		Enter(3);
		string first = SpriteOf("QueueBall_0"), second = SpriteOf("QueueBall_1");
		// The pointer at pixel (100, 500) is world (-2.6, -1.4); from the battery the direction is
		// (-2.6, 3.4), about 37 degrees from vertical, and it meets the left wall at y of about
		// -0.1.
		Run("press 360 300", "move 100 500");
		LineRenderer line = GameObject.Find("ShootingLine").GetComponent<LineRenderer>();
		Assert.Equal(2, line.positionCount);
		Near(new Vector3(0f, -4.8f), line.GetPosition(0));
		Near(new Vector3(-3.6f, -0.1f), line.GetPosition(1));
		Assert.InRange(GameObject.Find("Battery").transform.eulerAngles.z, 36f, 38f);

		// Release fires the first queued colour, hides the line and shifts the queue, which now
		// holds 4.
		Run("release 100 500");
		Assert.False(Shown("ShootingLine"));
		Assert.False(Shown("QueueBall_0"));
		Assert.Equal(first, SpriteOf("FlyBall"));
		Assert.Single(GameObject.Find("FlyBall").GetComponentsInChildren<ParticleSystem>());
		Assert.Equal(4, Shooter.QueueCount);
		Run("wait 3");
		Assert.Null(GameObject.Find("FlyBall"));
		// Once the ball is gone the second colour has moved to the front.
		Assert.Equal(second, SpriteOf("QueueBall_0"));

		// After the laser button the aiming line gains a bounce, so it has four points, and the
		// laser count reads 0.
		Run("call LaserBtn OnItemClicked", "press 360 300", "move 100 500");
		Assert.True(Shown("LaserOnEffect"));
		Assert.Equal(0, Items(ItemMgr.LaserItemID));
		Assert.Equal(4, line.positionCount);
		Near(new Vector3(0.2f, 4.9f), line.GetPosition(2), 0.1f);
		Near(new Vector3(3.6f, 0.5f), line.GetPosition(3), 0.1f);
	}

	[Fact]
	public void AGreenShotSnapsClearsTheBoardAndEarnsStarsFishAndPraise()
	{
		Enter(1, 2);
		Shoot(360, 640);
		Until(() => GameObject.Find("FlyBall") == null, 2);
		// The shot joins the board as the only layer-1 ball, next to at least one layer-0 ball,
		// making 13.
		Assert.Equal(13, Map.GetBallCount());
		string added = Map.mBallDic.Keys.Single(k => k.StartsWith("1_"));
		Assert.Contains(Map.GetNeibourBalls(added), k => k.StartsWith("0_"));

		Run("wait 3");
		// Thirteen balls are cleared together, which is at least 12 and under 20, so only the
		// middle praise count rises to 1.
		Assert.Equal(0, Map.GetBallCount());
		Assert.Equal(3, Logic.mCurStar);
		Assert.Equal(new[] { 0, 1, 0 }, Logic.mComplimentCount);
		Assert.Equal("ScoreFish_3", GameObject.Find("Star3").GetComponent<Image>().sprite.name);
		Assert.True(Shown("Fish3"));
		Assert.Equal(5, Shooter.QueueCount);
	}

	[Fact]
	public void IcyBombFreezesSplittingAndChangingBallsActEachTurnAndABombLosesOfferingToBuyASpin()
	{
		Enter(10);
		// With no spin items left, losing offers the purchase dialog instead of the spin.
		ItemMgr.mInstance.mItemDataMap[ItemMgr.SpinItemID].mItemCnt = 0;
		Ball changing = Map.GetBall("1_5_1");
		Assert.StartsWith("Changing_", changing.m_MaskLayerFramAnim.mFrames[0].texture.name);
		EColorType colour = changing.mColorType;
		// Counts the empty slots around 1_4_1: all neighbours including empty slots, minus the
		// filled ones.
		int free = Map.GetNeibourBalls("1_4_1", true).Count - Map.GetNeibourBalls("1_4_1").Count;
		ShootAt(Map.GetBall("1_2_1"));
		Run("wait 2.5");
		// The hit ball becomes a plain colour ball and its four listed neighbours freeze.
		Assert.Equal(EBallType.Color, Map.GetBall("1_2_1").mBallType);
		Assert.All(new[] { "1_2_0", "1_2_2", "0_2_0", "0_2_1" }, id => Assert.True(Map.GetBall(id).IsIce));
		Assert.NotEqual(colour, changing.mColorType);
		// One fewer empty slot next to 1_4_1 shows that a ball grew into it during the turn, and
		// the changing ball has a new colour.
		Assert.Equal(free - 1, Map.GetNeibourBalls("1_4_1", true).Count - Map.GetNeibourBalls("1_4_1").Count);

		ShootAt(Map.GetBall("1_2_0"));
		Run("wait 2.5");
		// Hitting a frozen ball thaws it.
		Assert.False(Map.GetBall("1_2_0").IsIce);
		ShootAt(Map.GetBall("2_1_1"));
		Until(() => Shown("BuyItemUI"), 3);
		Assert.Equal(EGameResult.Lose, Logic.mGameResult);
		// With the payment answering as paid, buying from the dialog closes it and sets the spin
		// count to 5.
		MiPlugin.PayAnswersPaid = true;
		Run("call BuyItemUI OnClick", "wait 0.1");
		Assert.False(Shown("BuyItemUI"));
		Assert.Equal("5", Text("SpinCountText"));
		Run("call Result OnReturnButton", "wait 2");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HittingTheCoreWinsSavesStarsAndScoreAndThreeStarsContinue()
	{
		Enter(1, 2);
		Shoot(360, 640);
		// The first shot clears the board; after the waits a tap at the centre comes before the
		// second shot, which goes straight into the core.
		Run("wait 4", "wait 1.2", "click 360 640", "wait 0.5");
		Shoot(360, 640);
		Until(() => Shown("ScoreText") && Text("ScoreText") == "310", 10);
		Assert.Equal(EGameResult.Win, Logic.mGameResult);
		Assert.Equal(3, GlobalData.GetLevelStars(1));
		// The win saves the score, the stars and the passed level through CryptoPrefs.
		Assert.Equal(310, CryptoPrefs.GetInt("LevelScore_1", 0));
		Assert.Equal(3, CryptoPrefs.GetInt("StarCnt_1", 0));
		Assert.Equal(1, CryptoPrefs.GetInt("CurPassedLevel", 0));
		Until(() => Shown("AwardReturnBtn"), 3);
		string dump = Player.Dump("WinUI");
		// The win screen dump must show all three stars and a praise count of 1 at its slot.
		foreach (string s in new[] { "WinStar1", "WinStar2", "WinStar3", "ComplimentCount2 (0.8, -0.2) text=\"1\"" }) Assert.Contains(s, dump);
		Run("call AwardItemPanel OnReturnBtn");
		// Returning from the award panel starts level 2 directly, without going back to the menu.
		Until(() => GameLogic.sLevelID == 2 && Shown("GameLogic/Game"), 10);
		Assert.Equal(2, GlobalData.sCurLevel);
	}

	[Fact]
	public void ABallAtTheWallLosesAndTheSpinItemSweepsTheOuterBallsToContinue()
	{
		Enter(18);
		// Waits for a layer-3 ball at index 0 just below the core near x 0 whose colour differs
		// from the next queued ball, so the shot up the middle sticks instead of matching.
		Until(() => Map.mBallDic.Values.Any(b => b.mLayer == 3 && b.mIndex == 0 && b.transform.position.y < 0f
			&& Mathf.Abs(b.transform.position.x) < 0.2f && Colour(b.gameObject) != SpriteOf("QueueBall_0")), 30);
		Shoot(360, 640);
		Until(() => Map.mBallDic.Keys.Any(k => k.StartsWith("4_")), 2);
		// The stuck ball becomes the only layer-4 ball and is flagged for collision.
		Assert.True(Map.mBallDic.Values.Single(b => b.mLayer == 4).IsCollisionAlert());
		Assert.True(Tip("SpinTip").gameObject.activeSelf);
		Until(() => Shown("UseSpinItemUI"), 20);
		Assert.Equal(EGameResult.Lose, Logic.mGameResult);
		Assert.Equal("1", Text("SpinCountText"));

		// Using a spin to continue removes every ball in layers 3 and 4, and no ball is left that
		// a spin would lose on.
		Run("call Result OnUseSpinItemToContinue", "wait 3");
		Assert.True(Shown("GameLogic/Game"));
		Assert.Equal(EGameResult.NotYet, Logic.mGameResult);
		Assert.Equal(0, Items(ItemMgr.SpinItemID));
		Assert.DoesNotContain(Map.mBallDic.Keys, k => k.StartsWith("3_") || k.StartsWith("4_"));
		Assert.Empty(Map.FindSpinLosingBalls());
	}

	[Fact]
	public void SpinHasCountCoolDownAndLimitTheLockedLaserTipsAndCountsAreSaved()
	{
		Enter(3);
		Run("call LaserBtn OnItemClicked");
		// The laser is locked at this point, so the button shows the tip and spends nothing.
		Assert.Equal(English("道具未解锁"), Tip("ItemTip").text);
		Assert.Equal(1, Items(ItemMgr.LaserItemID));

		Run("call SpinBtn OnItemClicked");
		Assert.Equal(0, Items(ItemMgr.SpinItemID));
		// Using the one spin empties the count, starts a cooldown shown as 10, and takes 3 balls
		// off the board (42 to 39).
		Assert.Equal("10", GameObject.Find("SpinBtn").GetComponent<ItemBtn>().m_CDText.text);
		Run("wait 2.5");
		Assert.Equal(39, Map.GetBallCount());
		Assert.Empty(Map.FindSpinLosingBalls());
		ItemMgr.mInstance.AddItem(ItemMgr.SpinItemID, 3);
		// A click 2.5 seconds after the first use falls inside the cooldown and spends nothing.
		Run("call SpinBtn OnItemClicked");
		Assert.Equal(3, Items(ItemMgr.SpinItemID));
		// The click at about 10.5 seconds spends one spin; the click after a further 10 seconds is
		// refused at the level's limit of two uses.
		Run("wait 8", "call SpinBtn OnItemClicked", "wait 10", "call SpinBtn OnItemClicked");
		Assert.Equal(2, Items(ItemMgr.SpinItemID));
		Assert.Equal(English("达到本关最大使用次数提示"), Tip("ItemTip").text);
		// Items are saved as id,count pairs joined by "|": 2 spins under id 1 and 1 laser under id
		// 2.
		Assert.Equal("1,2|2,1", CryptoPrefs.GetString("ItemData", ""));
	}

	[Fact]
	public void TheMenuOpensShopAndShareAndReturnsToTheLevelPage()
	{
		Enter(3);
		Run("call GameMenuBtn ToggleSubmenu", "wait 0.5");
		Assert.True(Shown("GameShareBtn") && Shown("GameShopBtn") && Shown("GameReturnBtn"));
		Run("call Game OnShopBtn");
		Assert.True(Shown("ShopCanvas"));
		// While the shop is open a press on the board draws no aiming line.
		Run("press 360 640");
		Assert.False(Shown("ShootingLine"));
		Run("release 360 640", "call ShopMgr OnReturnBtn", "wait 0.5");
		Assert.False(Shown("ShopCanvas"));
		Run("call Game OnShareBtn");
		Assert.Contains(VersionInfo.CurChannelInfo().mShareUrl, Engine.OpenedUrls);
		Run("call GameMenuBtn ToggleSubmenu", "wait 0.5");
		Assert.False(Shown("GameShopBtn"));

		// Returning from the game menu lands on the level page, not the start page.
		Run("call GameMenuBtn ToggleSubmenu", "wait 0.5", "call Game OnReturnBtn", "wait 2");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(Shown("Level"));
		Assert.False(Shown("Start"));
	}
}
