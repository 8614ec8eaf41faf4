using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J22: scene behaviours that nothing in src calls, each added to an object and driven by frames.
public class SceneBehaviourTests : GameTest
{
	static Camera Cam()
	{
		GameObject go = Kit.Obj("Main Camera", null, new Vector3(0f, 0f, -10f));
		go.tag = "MainCamera";
		Camera c = go.AddComponent<Camera>();
		c.orthographicSize = 6.4f;	// 100 px = 1 unit on the 720x1280 screen
		return c;
	}

	static Sprite Spr(string name, int w, int h)
	{
		Sprite s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
		s.name = name;
		return s;
	}

	static void Near(float expected, float actual, float tolerance = 0.01f)
	{
		Assert.True(Mathf.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
	}

	// Frames run, counting the times the thing went from shown to hidden.
	static int Hides(System.Func<bool> shown, int frames)
	{
		int hides = 0;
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

		Engine.Seconds(1f);
		Assert.Single(ticks);
		Assert.InRange(ticks[0], 1.9f, 2f);
		Assert.Equal("00:00:01", text.text);
		Engine.Seconds(1.4f);
		Assert.Equal(2, ticks.Count);
		Assert.InRange(ticks[1], 0.9f, 1f);
		Assert.Equal("00:00:00", text.text);
		Assert.Equal(0, finished);
		Engine.Seconds(0.2f);
		Assert.Equal(1, finished);
		Assert.Equal(0f, clock.Time);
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

		foreach (Material m in new[] { rootSr.material, child.GetComponent<MeshRenderer>().material })
		{
			Near(0.5f, m.GetFloat("_ClipLeft"), 1e-4f);
			Near(560f / 720f, m.GetFloat("_ClipRight"), 1e-4f);
			Near(790f / 1280f, m.GetFloat("_ClipBottom"), 1e-4f);
			Near(890f / 1280f, m.GetFloat("_ClipTop"), 1e-4f);
		}
		Assert.False(cut.GetComponent<MeshRenderer>().material.HasProperty("_ClipLeft"));
		Assert.Equal(0f, area.color.a);
	}

	[Fact]
	public void UIScaleForScreenScalesAndShiftsOnlyOnTheMatchingAspect()
	{
		GameObject ui = Kit.Ui("Ui", null, 10, 20, 100, 100);
		GameObject plain = Kit.Obj("Plain", null, new Vector3(1f, 2f, 0f));
		GameObject other = Kit.Obj("Other", null, new Vector3(1f, 2f, 0f));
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

		Assert.Equal(new Vector3(10f, -30f, 0f), ((RectTransform)ui.transform).anchoredPosition3D);
		Assert.Equal(Vector3.one * 0.8f, ui.transform.localScale);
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

	[Fact]
	public void BatteryFollowsThePointerAboveItThenSwingsBack()
	{
		Cam();
		GameObject battery = Kit.Ui("Battery", null, 0f, -5f, 1f, 1f);	// world (0, -5) = screen (360, 140)
		battery.transform.localRotation = Quaternion.Euler(0f, 0f, 30f);
		battery.AddComponent<BatteryRotate>();
		System.Func<float> z = () => battery.transform.localRotation.eulerAngles.z;
		Engine.Frames(1);
		Near(0f, z(), 0.05f);

		Input.SetPointer(460, 240, true);	// up-right at 45 degrees
		Engine.Frames(1);
		Near(315f, z(), 0.05f);
		Input.SetPointer(460, 100, true);	// below the pivot: held level
		Engine.Frames(1);
		Near(270f, z(), 0.05f);
		Input.SetPointer(260, 240, true);
		Engine.Frames(1);
		Near(45f, z(), 0.05f);

		Input.SetPointer(260, 240, false);
		Engine.Seconds(0.25f);
		Near(45f, z(), 0.05f);
		Engine.Seconds(0.2f);
		Near(0f, z(), 0.05f);
	}

	[Fact]
	public void BubbleRisesAndWrapsBelowTheView()
	{
		Cam();	// view 7.2 x 12.8 units around the origin
		var b = new GameObject("Bubble").AddComponent<bubble>();
		b.mSpeedRatio = 1000f;
		var ys = new List<Vector3>();
		for (int i = 0; i < 60; i++) { Engine.Frames(1); ys.Add(b.transform.position); }

		int wrap = 1;
		while (wrap < ys.Count && ys[wrap].y > ys[wrap - 1].y) wrap++;
		Assert.True(wrap < ys.Count);
		Assert.InRange(ys[wrap - 1].y, 12.8f - 200f / 60f, 12.8f);
		Near(-12.8f, ys[wrap].y);
		Assert.InRange(ys[wrap].x, -3.6f, 3.6f);
		Assert.NotEqual(ys[wrap - 1].x, ys[wrap].x);
		Near(-0.01f, ys[wrap].z, 1e-5f);
	}

	[Fact]
	public void FishFleesANearFlyBallOnlyAndAgainAfterItsFlee()
	{
		var bg = new GameObject("SceneBg").AddComponent<SceneBg>();
		SpriteRenderer sr = Kit.SpriteObj("Fish", bg.transform, new Vector3(0f, 1f, 0f), null);
		sr.sprite = Spr("fish", 100, 50);
		Transform fish = sr.gameObject.AddComponent<Fish>().transform;
		bg.InitFishes();
		Engine.Seconds(0.5f);

		Vector3 p = fish.position;
		float s = Mathf.Sign(fish.localScale.x);
		bg.SetFlyBallPos(p + new Vector3(3f * s, 0f, 0f));	// far ahead: swims on
		Assert.Equal(s, Mathf.Sign(fish.localScale.x));
		bg.SetFlyBallPos(p + new Vector3(0.9f * s, 0.2f, 5f));	// near ahead: turns and flees
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
		bg.SetFlyBallPos(p - new Vector3(0.9f * s, 0f, 0f));	// ignored while fleeing
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
		Engine.Seconds(0.8f);
		Near(p.x - 2f * s, fish.position.x, 0.02f);
		Near(p.y, fish.position.y, 0.02f);

		Engine.Seconds(1f);
		s = Mathf.Sign(fish.localScale.x);
		bg.SetFlyBallPos(fish.position + new Vector3(0.9f * s, 0f, 0f));
		Assert.Equal(-s, Mathf.Sign(fish.localScale.x));
	}

	[Fact]
	public void LineFramesPingPongAndSwitchToItemFrames()
	{
		var go = new GameObject("AimLine");
		go.SetActive(false);
		LineRenderer lr = go.AddComponent<LineRenderer>();
		var anim = go.AddComponent<FrameAnimForLine>();
		Texture[] Tex(string p) { return new Texture[] { new Texture2D(4, 4) { name = p + 0 }, new Texture2D(4, 4) { name = p + 1 }, new Texture2D(4, 4) { name = p + 2 } }; }
		anim.mFrames = Tex("f");
		anim.mUseTtem = Tex("u");
		anim.mFrameTime = 0.1f;
		anim.mEndActionType = FrameAnimForLine.EAnimEndAction.PingPong;
		go.SetActive(true);
		string Shown() { return lr.materials[0].GetTexture("_MainTex").name; }

		string seq = Shown().Substring(1);
		for (int i = 0; i < 60; i++)
		{
			Engine.Frames(1);
			string n = Shown().Substring(1);
			if (!seq.EndsWith(n)) seq += n;
		}
		Assert.StartsWith("012101210", seq);
		anim.OnUseItemClicked();
		Engine.Seconds(0.15f);
		Assert.StartsWith("u", Shown());
	}

	[Fact]
	public void ClickPlaysTheNamedSoundAndAnEmptyNameNone()
	{
		var sound = new GameObject("SoundMgr").AddComponent<SoundMgr>();
		Button silent = Kit.Button("Silent", null, 0, 0);
		silent.gameObject.AddComponent<PlayButtonClickSound>();
		Button play = Kit.Button("Play", null, 0, 200);
		play.gameObject.AddComponent<PlayButtonClickSound>().m_SoundName = "ButtonClick";
		Engine.Frames(1);

		silent.onClick.Invoke();
		Assert.All(sound.GetComponents<AudioSource>(), a => Assert.Null(a.lastOneShotClip));
		play.onClick.Invoke();
		Assert.Contains(sound.GetComponents<AudioSource>(), a => a.lastOneShotClip != null && a.lastOneShotClip.name == "ButtonClick");
	}

	[Fact]
	public void StartButtonTakesARandomSpriteAtItsNativeSize()
	{
		Sprite[] list = { Spr("bg0", 100, 40), Spr("bg1", 120, 50), Spr("bg2", 140, 60) };
		var imgs = new Image[8];
		for (int i = 0; i < imgs.Length; i++)
		{
			imgs[i] = Kit.Panel("StartBg" + i, null, 0, 0, 10, 10);
			imgs[i].gameObject.AddComponent<MenuStartBtnBg>().m_BgSpriteList = list;
		}
		Random.InitState(5);
		Engine.Frames(1);

		Random.InitState(5);
		foreach (Image img in imgs)
		{
			Sprite expected = list[Random.Range(0, list.Length)];
			Assert.Same(expected, img.sprite);
			Assert.Equal(expected.rect.size, img.rectTransform.sizeDelta);
		}
		Assert.True(imgs.Select(i => i.sprite).Distinct().Count() > 1);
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
		Assert.Null(IOHelper.CreateFileStreamReader(Path.Combine(PrefsDir, "missing.bin")));
	}
}
