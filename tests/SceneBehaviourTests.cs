/*
 * Checks scene behaviours by their visible effects. The earlier facts build objects by hand, add
 * one behaviour and step the engine with Engine.Frames or Engine.Seconds. The later facts load the
 * player's scenes and drive them through Run command strings, Enter and PlayerPrefs. Cam, Spr,
 * Near and Hides supply the shared camera, sprite sizing, float tolerance and blink counting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene behaviours that nothing in src calls: those no scene holds added to an object and driven by frames, the
// others in the player's scenes.
public class SceneBehaviourTests : LevelTest
{
	/// <summary>
	/// Sets up the main camera that screen-space checks rely on, 10 units back from the z = 0
	/// plane.
	/// </summary>
	static Camera Cam()
	{
		GameObject go = Kit.Obj("Main Camera", null, new Vector3(0f, 0f, -10f));
		// Camera.main finds a camera by this tag.
		go.tag = "MainCamera";
		Camera c = go.AddComponent<Camera>();
		c.orthographicSize = 6.4f;	// 100 px = 1 unit on the 720x1280 screen
		return c;
	}

	/// <summary>
	/// At 100 pixels per unit and a centre pivot, a w x h texture gives a sprite w/100 by h/100
	/// units centred on its object, so 200 x 100 becomes 2 x 1.
	/// </summary>
	static Sprite Spr(string name, int w, int h)
	{
		Sprite s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
		s.name = name;
		return s;
	}

	/// <summary>
	/// Compares with an absolute tolerance of 0.01 by default, and the failure message shows both
	/// values.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.01f)
	{
		Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
	}

	// Frames run, counting the times the thing went from shown to hidden.
	static int Hides(System.Func<bool> shown, int frames)
	{
		int hides = 0;
		// The state is read before the first frame, so a thing already hidden at the start counts
		// as a hide only after it shows again.
		bool last = shown();
		for (int i = 0; i < frames; i++)
		{
			Engine.Frames(1);
			bool now = shown();
			if (last && !now) hides++;
			last = now;
		}
		return hides;
	}

	[Fact]
	public void BlinkSpriteBlinksItsCountAndEndsShownKeepingIgnoredChildren()
	{
		var go = new GameObject("Blinker");
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		GameObject child = Kit.Obj("Child", go.transform);
		GameObject kept = Kit.Obj("Kept", go.transform);
		kept.tag = "Keep";
		var blink = go.AddComponent<BlinkSprite>();
		blink.ignoreTags = new[] { "Keep" };
		blink.Blink(3, 0.5f);
		Engine.Frames(1);
		Assert.False(sr.enabled);
		Assert.False(child.activeSelf);
		Assert.True(kept.activeSelf);

		// The first of the three hides happened in the frame above, so Hides sees the other two,
		// and the sprite and child end shown.
		Assert.Equal(2, Hides(() => sr.enabled, 240));
		Assert.True(sr.enabled);
		Assert.True(child.activeSelf);
	}

	[Fact]
	public void BlinkUITextBlinksItsCountAndEndsShown()
	{
		Text text = Kit.Label("Tip", null, 0, 0, "Tap");
		text.gameObject.AddComponent<BlinkUIText>().Blink(2, 0.25f);
		Engine.Frames(1);
		Assert.False(text.enabled);
		// Two blinks give one hide before Hides starts and one counted hide.
		Assert.Equal(1, Hides(() => text.enabled, 120));
		Assert.True(text.enabled);
	}

	[Fact]
	public void CountDownCallsEachWholeSecondThenFinishesOnceWithText()
	{
		Text text = Kit.Label("Clock", null, 0, 0);
		var clock = text.gameObject.AddComponent<RunningCountDownClock>();
		clock.m_TimeText = text;
		var ticks = new List<float>();
		int finished = 0;
		clock.StartCountDown(2.5f, () => finished++, t => ticks.Add(t));

		// After 1 s, 1.5 s remain. The one tick came on crossing 2 s, and the text shows whole
		// seconds rounded down.
		Engine.Seconds(1f);
		Assert.Single(ticks);
		Assert.InRange(ticks[0], 1.9f, 2f);
		Assert.Equal("00:00:01", text.text);
		// At 2.4 s, 0.1 s remains: the second tick came near 1 s and the text reads zero, but the
		// finish callback has not run yet.
		Engine.Seconds(1.4f);
		Assert.Equal(2, ticks.Count);
		Assert.InRange(ticks[1], 0.9f, 1f);
		Assert.Equal("00:00:00", text.text);
		Assert.Equal(0, finished);
		Engine.Seconds(0.2f);
		Assert.Equal(1, finished);
		Assert.Equal(0f, clock.Time);
		// Once finished, a further second calls neither callback again.
		Engine.Seconds(1f);
		Assert.Equal(1, finished);
		Assert.Equal(2, ticks.Count);
	}

	[Fact]
	public void ClipRectHandsItsScreenRectToClipObjChildren()
	{
		Cam();
		var root = new GameObject("Root").AddComponent<ClipObj>();
		SpriteRenderer rootSr = root.gameObject.AddComponent<SpriteRenderer>();
		GameObject child = Kit.Obj("Child", root.transform, typeof(MeshRenderer), typeof(ClipObj));
		GameObject cut = Kit.Obj("Cut", Kit.Obj("Plain", root.transform).transform, typeof(MeshRenderer), typeof(ClipObj));
		// A 2x1 unit sprite centred at (1, 2): screen pixels (360, 790) to (560, 890).
		SpriteRenderer area = Kit.SpriteObj("Area", null, new Vector3(1f, 2f, 0f), null);
		area.sprite = Spr("area", 200, 100);
		area.gameObject.AddComponent<ClipRect>().clipRootObj = root;
		Engine.Frames(1);

		// The root's own sprite and its direct ClipObj child both get the rectangle as screen
		// fractions: 360/720 = 0.5 left and 560/720 right, 790/1280 bottom and 890/1280 top.
		foreach (Material m in new[] { rootSr.material, child.GetComponent<MeshRenderer>().material })
		{
			Near(0.5f, m.GetFloat("_ClipLeft"), 1e-4f);
			Near(560f / 720f, m.GetFloat("_ClipRight"), 1e-4f);
			Near(790f / 1280f, m.GetFloat("_ClipBottom"), 1e-4f);
			Near(890f / 1280f, m.GetFloat("_ClipTop"), 1e-4f);
		}
		// This ClipObj sits under an object without ClipObj, and its material never gets the clip
		// values.
		Assert.False(cut.GetComponent<MeshRenderer>().material.HasProperty("_ClipLeft"));
		// The test expects the area sprite to end fully transparent.
		Assert.Equal(0f, area.color.a);
	}

	[Fact]
	public void UIScaleForScreenScalesAndShiftsOnlyOnTheMatchingAspect()
	{
		GameObject ui = Kit.Ui("Ui", null, 10, 20, 100, 100);
		GameObject plain = Kit.Obj("Plain", null, new Vector3(1f, 2f, 0f));
		GameObject other = Kit.Obj("Other", null, new Vector3(1f, 2f, 0f));
		// 1920x1080 and 1080x1920 have the same long-to-short ratio as the 720x1280 screen, either
		// way round. 2436/1125 is about 2.17, so it does not match.
		int[][] aspects = { new[] { 1920, 1080 }, new[] { 1080, 1920 }, new[] { 1125, 2436 } };
		GameObject[] objs = { ui, plain, other };
		for (int i = 0; i < 3; i++)
		{
			var s = objs[i].AddComponent<UIScaleForScreen>();
			s.m_WhenScreenWidth = aspects[i][0];
			s.m_WhenScreenHeight = aspects[i][1];
			s.m_Scale = 0.8f;
			s.m_PosDelta = new Vector3(0f, -50f, 0f);
		}
		Engine.Frames(1);	// screen 720x1280

		// The shift is added to the anchored position: 20 - 50 = -30.
		Assert.Equal(new Vector3(10f, -30f, 0f), ((RectTransform)ui.transform).anchoredPosition3D);
		Assert.Equal(Vector3.one * 0.8f, ui.transform.localScale);
		// A plain transform takes the same delta unscaled: 2 - 50 = -48.
		Assert.Equal(new Vector3(1f, -48f, 0f), plain.transform.localPosition);
		Assert.Equal(Vector3.one * 0.8f, plain.transform.localScale);
		Assert.Equal(new Vector3(1f, 2f, 0f), other.transform.localPosition);
		Assert.Equal(Vector3.one, other.transform.localScale);
	}

	[Fact]
	public void LevelStarCountKeepsTheObjectOnlyOnAnExactMatchInRange()
	{
		GlobalData.SetLevelStars(299, 3);
		string[] names = { "Match", "Differ", "Beyond", "Zero" };
		// Only Match holds the exact star count saved above. The other three differ in stars, have
		// a level past sMaxLevelCnt, or have level 0, so the test expects them to be gone.
		int[][] cond = { new[] { 299, 3 }, new[] { 299, 2 }, new[] { GlobalData.sMaxLevelCnt + 1, 0 }, new[] { 0, 0 } };
		for (int i = 0; i < 4; i++)
		{
			var c = new GameObject(names[i]).AddComponent<CC_LevelStarCount>();
			c.m_LevelID = cond[i][0];
			c.m_EqualsStarCount = cond[i][1];
		}
		Engine.Frames(2);
		Assert.NotNull(GameObject.Find("Match"));
		Assert.Null(GameObject.Find("Differ"));
		Assert.Null(GameObject.Find("Beyond"));
		Assert.Null(GameObject.Find("Zero"));
	}

	// The scene parts, through the player's scenes.
	[Fact]
	public void StartButtonShowsABackgroundAndMenuClicksPlayTheClickSoundOverTheMenuMusic()
	{
		AwardTaken();
		Player.Start();
		Run("wait 5");
		// The background image may be either of the two variants.
		Assert.Matches(@"StartBtn \(360, 440\) image=StartBtnBg_[12]\n", Player.Dump("StartUI"));
		AudioSource[] sources = Object.FindObjectsOfType<SoundMgr>()[0].GetComponents<AudioSource>();
		Assert.Contains(sources, a => a.isPlaying && a.clip.name == "MENU");
		// Before any click, the menu music plays and no one-shot sound has been played.
		Assert.DoesNotContain(sources, a => a.lastOneShotClip != null);
		Run("call Start OnClickGameCenterBtn");
		Assert.Contains(sources, a => a.lastOneShotClip != null && a.lastOneShotClip.name == "ButtonClick");
	}

	[Fact]
	public void TheAimLineLoopsItsFramesAndTheLaserButtonSwitchesThemToTheItemFrames()
	{
		Enter(11);
		FrameAnimForLine frames = GameObject.Find("Shooter").GetComponentsInChildren<FrameAnimForLine>(true)[0];
		LineRenderer line = frames.GetComponent<LineRenderer>();
		Texture Shown() { return line.materials[0].GetTexture("_MainTex"); }
		Run("press 360 300");
		// Pressing shows the aim line on its first frame, and by 0.12 s it is on the second.
		Assert.Same(frames.mFrames[0], Shown());
		Run("wait 0.12");
		Assert.Same(frames.mFrames[1], Shown());
		Run("wait 0.1");
		// At 0.22 s the loop is back on the first frame.
		Assert.Same(frames.mFrames[0], Shown());
		// The aim ends with a drag to y 60 and a release, then the laser item is chosen. The next
		// press shows the item frames instead.
		Run("move 360 60", "release 360 60", "call LaserBtn OnItemClicked", "press 360 300");
		Assert.Same(frames.mUseTtem[0], Shown());
	}

	[Fact]
	public void BatteryFollowsThePointerAboveItThenSwingsBack()
	{
		Enter(3);
		Transform battery = GameObject.Find("Battery").transform;	// screen (360, 160)
		// The pointer is 100 px right of and 100 px above the pivot, which the test expects as z =
		// 315, that is -45 degrees.
		Run("press 460 260");
		Near(315f, battery.localRotation.eulerAngles.z, 0.05f);
		Run("move 460 100");	// below the pivot: held level
		Near(270f, battery.localRotation.eulerAngles.z, 0.05f);
		// After release, the angle holds for 0.25 s, and by 0.45 s it is back to 0.
		Run("release 460 100", "wait 0.25");
		Near(270f, battery.localRotation.eulerAngles.z, 0.05f);
		Run("wait 0.2");
		Near(0f, battery.localRotation.eulerAngles.z, 0.05f);
	}

	[Fact]
	public void BackgroundBubbleRisesAndWrapsBelowTheView()
	{
		// The speed is raised on the prefab before Enter, so the clone the scene makes rises fast
		// enough to wrap within 60 frames.
		Resources.Load<GameObject>("SceneBg/Bg_1").transform.Find("Bubble_1").GetComponent<bubble>().mSpeedRatio = 1000f;
		Enter(3);
		Transform b = GameObject.Find("SceneBg/Bg_1(Clone)/Bubble_1").transform;
		var ys = new List<Vector3>();
		for (int i = 0; i < 60; i++) { Engine.Frames(1); ys.Add(b.position); }

		int wrap = 1;
		while (wrap < ys.Count && ys[wrap].y > ys[wrap - 1].y) wrap++;
		Assert.True(wrap < ys.Count);
		// The last rising position is within 200/60 below the top at 12.8. After the wrap, the
		// bubble is at -12.8 with a new x inside ±3.6 and a z of -0.01.
		Assert.InRange(ys[wrap - 1].y, 12.8f - 200f / 60f, 12.8f);
		Near(-12.8f, ys[wrap].y);
		Assert.InRange(ys[wrap].x, -3.6f, 3.6f);
		Assert.NotEqual(ys[wrap - 1].x, ys[wrap].x);
		Near(-0.01f, ys[wrap].z, 1e-5f);
	}

	[Fact]
	public void BackgroundFishFleesANearFlyBallOnlyAndAgainAfterItsFlee()
	{
		Enter(3);
		SceneBg bg = GameObject.Find("SceneBg").GetComponent<SceneBg>();
		Transform fish = GameObject.Find("SceneBg/Bg_1(Clone)/Fish_1").transform;
		Vector3 p = fish.position;
		float s = Mathf.Sign(fish.localScale.x);
		bg.SetFlyBallPos(p + new Vector3(3f * s, 0f, 0f));	// far ahead: swims on
		Assert.Equal(s, Mathf.Sign(fish.localScale.x));
		bg.SetFlyBallPos(p + new Vector3(0.5f * s, 0.2f, 5f));	// near ahead: turns and flees
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
		bg.SetFlyBallPos(p - new Vector3(0.5f * s, 0f, 0f));	// ignored while fleeing
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
		Engine.Seconds(0.8f);
		// After 0.8 s, the flee has carried the fish 2 units against its old facing, at the same
		// height.
		Near(p.x - 2f * s, fish.position.x, 0.02f);
		Near(p.y, fish.position.y, 0.02f);

		// A second later the flee is over, so a ball just ahead in the new facing turns the fish
		// again.
		Engine.Seconds(1f);
		s = Mathf.Sign(fish.localScale.x);
		bg.SetFlyBallPos(fish.position + new Vector3(0.5f * s, 0f, 0f));
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
	}

	[Fact]
	public void IOHelperWritesAFileThatReadsBackAndAMissingFileGivesNull()
	{
		Directory.CreateDirectory(PrefsDir);
		string file = Path.Combine(PrefsDir, "io.bin");
		using (BinaryWriter w = IOHelper.CreateFileStreamWriter(file)) { w.Write(42); w.Write("map"); }
		using (BinaryReader r = IOHelper.CreateFileStreamReader(file))
		{
			Assert.Equal(42, r.ReadInt32());
			Assert.Equal("map", r.ReadString());
		}
		// A missing file gives a null reader rather than an exception.
		Assert.Null(IOHelper.CreateFileStreamReader(Path.Combine(PrefsDir, "missing.bin")));
	}
}
