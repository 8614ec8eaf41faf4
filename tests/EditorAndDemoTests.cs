/*
 * Drives the map editor scene through simulated input, prompts and button handlers, then checks
 * the map's balls, the dirty marker, saved files and logged errors. Two further tests click
 * through the entry screen. The constructor copies the shipped maps into a fresh temp tree and
 * makes it the working directory, and Dispose puts the directory back and deletes the tree, so
 * every save lands in that test's own copy. Slot ids are turned into screen pixels through the
 * map's own geometry and the camera, so drags and clicks hit real slots.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The map editor and the Umeng demo screens. The editor reads and saves "Assets/Resources/Map/<id>.bytes"
// relative to the working directory, so each test runs in a temp folder holding a copy of the shipped maps.
public class EditorAndDemoTests : GameTest
{
	/// <summary>
	/// Kept so Dispose can restore it, since the working directory is shared by the whole process.
	/// </summary>
	readonly string mOldDir = Directory.GetCurrentDirectory();
	/// <summary>
	/// The Guid suffix gives each test instance its own folder.
	/// </summary>
	readonly string mTemp = Path.Combine(Path.GetTempPath(), "bubble-editor-" + Guid.NewGuid().ToString("N"));

	public EditorAndDemoTests()
	{
		string maps = Path.Combine(mTemp, "Assets", "Resources", "Map");
		Directory.CreateDirectory(maps);
		// Copies every shipped map under its own file name, so tests that open map 3 find it,
		// while id 100 is absent until a test creates it.
		foreach (string f in Directory.GetFiles(Path.Combine(Root, "Assets", "Resources", "Map"))) File.Copy(f, Path.Combine(maps, Path.GetFileName(f)));
		// Switched only after the copy is done, because the editor resolves its map paths against
		// the working directory.
		Directory.SetCurrentDirectory(mTemp);
	}

	public override void Dispose()
	{
		// Base cleanup runs first, while the working directory still points into the temp tree;
		// the recursive delete then removes the saved maps with it.
		base.Dispose();
		Directory.SetCurrentDirectory(mOldDir);
		Directory.Delete(mTemp, true);
	}

	static MapEditor Editor { get { return GameObject.Find("MapEditor").GetComponent<MapEditor>(); } }
	static GameMap Map { get { return GameObject.Find("GameMap").GetComponent<GameMap>(); } }
	static Ball B(string id) { return Map.GetBall(id); }
	/// <summary>
	/// Opens a text prompt with the given action, types the text and confirms it with Return.
	/// </summary>
	static void Prompt(string open, string text) { Run(open, "type " + text, "key Return"); }
	static void Cmd(string cmd) { Prompt("button InputCmd", cmd); }
	/// <summary>
	/// Starts the editor scene, gives it a moment to load, then creates map 100 through the name
	/// prompt.
	/// </summary>
	static void NewMap() { Player.Start("MapEditor"); Run("wait 0.1"); Prompt("call MapEditor OnCreateMapBtn", "100"); }

	// Screen pixels of a grid slot, taken from the map's own slot geometry.
	static string P(string id)
	{
		int l, p, i;
		GameMap.ParseBallID(id, out l, out p, out i);
		// Maps the slot's local position through the core's transform into world space, then
		// through the main camera into pixels.
		Vector3 s = Camera.main.WorldToScreenPoint(Map.GetCenter().transform.TransformPoint(Map.GetBallLocalPosition(l, p, i)));
		// Invariant culture with at most one decimal keeps the command parseable in any locale: a
		// point at (360.0, 640.27) becomes "360 640.3".
		return string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1:0.#}", s.x, s.y);
	}

	/// <summary>
	/// Presses on the first slot, moves through every slot including the first, and releases on the
	/// last; with one id this is a press and release on a single slot, which the tests use to
	/// select or toggle one ball.
	/// </summary>
	static void Drag(params string[] ids)
	{
		Run("press " + P(ids[0]));
		foreach (string id in ids) Run("move " + P(id));
		Run("release " + P(ids[ids.Length - 1]));
	}

	/// <summary>
	/// Sorted by ordinal order so the result can be compared with a fixed array whatever the
	/// dictionary order.
	/// </summary>
	static string[] Selected() { return Map.mBallDic.Where(kv => kv.Value.mSelected).Select(kv => kv.Key).OrderBy(k => k, StringComparer.Ordinal).ToArray(); }

	/// <summary>
	/// Produces one line per ball with its id, type, colour and world x and y to three decimals,
	/// sorted by id, so a map before saving and after reopening can be compared as a single string.
	/// </summary>
	static string Balls()
	{
		return string.Join("\n", Map.mBallDic.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => string.Format(CultureInfo.InvariantCulture,
			"{0} {1} {2} {3:0.###} {4:0.###}", kv.Key, kv.Value.mBallType, kv.Value.mColorType, kv.Value.transform.position.x, kv.Value.transform.position.y)));
	}

	[Fact]
	public void ACreatedMapWithTwoLayersAndAnUndoneDeleteIsSavedAndLoadsBackTheSame()
	{
		NewMap();
		Run("wait 0.02");
		Assert.Equal("当前地图:100", Editor.m_CurMapName.text);
		Assert.True(Editor.m_DirtySign.activeSelf);
		Run("button AddLayer");
		Cmd("red");
		Run("button AddLayer");
		// One layer holds 12 balls, as the other tests show, so the second layer adds 18 and takes
		// the red chosen between the two presses.
		Assert.Equal(30, Map.GetBallCount());
		Assert.Equal(EColorType.Red, B("1_0_1").mColorType);
		Drag("1_0_0", "1_0_1", "1_0_2");
		Run("button Delete");
		// Deleting the three dragged balls takes 30 down to 27, and a single Undo brings all three
		// back.
		Assert.Equal(27, Map.GetBallCount());
		Assert.Null(B("1_0_1"));
		Run("button Undo");
		Assert.Equal(30, Map.GetBallCount());
		// The snapshot is taken after the undo and before saving, so it is what the reopened file
		// must reproduce.
		string balls = Balls();
		Run("button Save", "wait 0.05");
		Assert.False(Editor.m_DirtySign.activeSelf);
		Assert.True(File.Exists(Path.Combine(mTemp, "Assets", "Resources", "Map", "100.bytes")));

		// A fresh scene has nothing in memory, so every ball compared afterwards comes from the
		// saved file.
		Restart("MapEditor");
		Run("wait 0.1");
		Prompt("button Open", "100");
		Assert.Equal("当前地图:100", Editor.m_CurMapName.text);
		Assert.Equal(balls, Balls());
		// Waiting a little longer shows that loading the file does not itself set the dirty
		// marker.
		Run("wait 0.05");
		Assert.False(Editor.m_DirtySign.activeSelf);
	}

	// A map centred off the origin: a held ball goes to the slot tapped, and saving keeps the centre.
	[Fact]
	public void AMapCentredOffTheOriginPlacesAHeldBallOnTheTappedSlotAndSavesItsCentre()
	{
		string file = Path.Combine(mTemp, "Assets", "Resources", "Map", "3.bytes");
		// Rewrites every zero vector in map 3's file as (0.5, 1.0, 0), moving the centre off the
		// origin, so the pixels from P depend on the saved centre.
		File.WriteAllText(file, File.ReadAllText(file).Replace("[0.0,0.0,0.0]", "[0.5,1.0,0.0]"));
		Player.Start("MapEditor");
		Run("wait 0.1");
		Prompt("button Open", "3");
		// The single-slot drag selects 0_1_1 for Delete, and the click that follows Add aims at
		// the same slot's pixels, so the ball only comes back if screen points are mapped to slots
		// through the moved centre.
		Drag("0_1_1");
		Run("button Delete", "button Add", "click " + P("0_1_1"));
		Assert.NotNull(B("0_1_1"));
		Run("button Save", "wait 0.05");
		Assert.StartsWith("{\"Center\":{\"Position\":[0.5,1.0,0.0]}", File.ReadAllText(file));
	}

	[Theory]
	[InlineData("call MapEditor OnCreateMapBtn", "", "Error: Name can't be null")]
	[InlineData("call MapEditor OnCreateMapBtn", "abc", "Error: Map name must be equal with map id. Number only")]
	[InlineData("call MapEditor OnCreateMapBtn", "999", "Error: No map id of 999 in Level.Xml. Add to Level.Xml first")]
	[InlineData("call MapEditor OnCreateMapBtn", "3", "Error: Name already exists")]
	[InlineData("button Open", "100", "Error: File Not exist:Resources/Map/100.bytes")]
	public void ABadMapNameLogsItsErrorAndOpensNoMap(string open, string name, string error)
	{
		// Every row uses a name the editor refuses (empty, non-numeric, absent from Level.Xml,
		// already taken, or no file to open), and none of them may leave a map, a changed caption
		// or the input box behind.
		Player.Start("MapEditor");
		Run("wait 0.1");
		Prompt(open, name);
		Assert.Contains(error, Engine.Log);
		Assert.Null(GameObject.Find("GameMap"));
		Assert.Equal("未打开关卡", Editor.m_CurMapName.text);
		Assert.False(EditorInput.IsVisible());
	}

	[Fact]
	public void UndoGoesBackAtMostTwentySteps()
	{
		NewMap();
		// One layer of 12 balls, all selected, so each colour change below touches every ball.
		Run("button AddLayer", "call MapEditor OnSelectAllBtn");
		// The dropdown value matches the enum value (the caption check in the typed-command test
		// relies on this): i % 10 + 1 gives 2 (Red) for i = 1, 11 and 21, and 1 (Green) for i =
		// 20.
		for (int i = 1; i <= 21; i++) { Editor.m_ColorTypeDropdown.value = i % 10 + 1; Run("button ChangeColor"); }
		Assert.Equal(EColorType.Red, B("0_0_0").mColorType);
		// One undo returns to the state after the twentieth change, which is all green.
		Run("button Undo");
		Assert.All(Map.mBallDic.Values, b => Assert.Equal(EColorType.Green, b.mColorType));
		// Twenty undos in all lead back to the state after the first change, which was red.
		for (int i = 1; i < 20; i++) Run("button Undo");
		Assert.All(Map.mBallDic.Values, b => Assert.Equal(EColorType.Red, b.mColorType));
		// Two further undos change nothing: 12 balls and a red 0_3_1 show that neither the first
		// change nor the added layer can be undone, so the history holds twenty steps.
		Run("button Undo", "button Undo");
		Assert.Equal(12, Map.GetBallCount());
		Assert.Equal(EColorType.Red, B("0_3_1").mColorType);
	}

	[Fact]
	public void DragSelectsTheBallsItCrossesShiftDragDeselectsAndEscapeClears()
	{
		NewMap();
		Run("button AddLayer");
		Drag("0_0_0", "0_0_1", "0_1_0");
		Assert.Equal(new[] { "0_0_0", "0_0_1", "0_1_0" }, Selected());
		// With Shift held, a drag over an already selected ball removes it from the selection.
		Input.SetButton("Shift", true);
		Drag("0_0_1");
		Input.SetButton("Shift", false);
		Assert.Equal(new[] { "0_0_0", "0_1_0" }, Selected());
		Run("call MapEditor OnSelectAllBtn");
		Assert.Equal(12, Selected().Length);
		Run("key Escape");
		Assert.Empty(Selected());
	}

	[Fact]
	public void ChangeColorGivesTheSelectionTheChosenTypeAndColour()
	{
		NewMap();
		Run("button AddLayer");
		Drag("0_0_0", "0_0_1");
		Cmd("red");
		Run("button ChangeColor");
		Assert.Equal(EColorType.Red, B("0_0_1").mColorType);
		// 0_1_0 was not selected, so it keeps its Rand colour.
		Assert.Equal(EColorType.Rand, B("0_1_0").mColorType);
		Assert.StartsWith("当前颜色数量: 1 ", Editor.m_CurColorCount.text);
		// The stone command sets only the type dropdown, and the still-selected balls keep their
		// red colour as they become stones; the colour count drops to 0, so stones are not counted
		// as colours.
		Cmd("stone");
		Run("button ChangeColor");
		Assert.Equal(EBallType.Stone, B("0_0_0").mBallType);
		Assert.Equal(EColorType.Red, B("0_0_0").mColorType);
		Assert.Equal(EBallType.Color, B("0_1_0").mBallType);
		Assert.StartsWith("当前颜色数量: 0 ", Editor.m_CurColorCount.text);
	}

	// The typed shortcuts, in turn: an unknown one logs and changes nothing, colours set a colour ball, types set the
	// type ("icyb" is caught by the "ic" prefix first).
	[Fact]
	public void TypedCommandsSetTheTypeAndColourDropdowns()
	{
		NewMap();
		// Each tuple holds a command, the type and colour dropdown values it should leave, and the
		// type caption; "Stone" maps to the same type as the lowercase command used elsewhere.
		var cases = new[] { ("xyz", 0, 0, "彩球"), ("red", 0, 2, "彩球"), ("db", 0, 5, "彩球"), ("change", 6, 0, "变色"), ("ib", 4, 0, "冰炸弹"),
			("Stone", 2, 0, "石头"), ("icyb", 1, 0, "冰球") };
		foreach (var (cmd, type, colour, caption) in cases)
		{
			// Counted before each command, so only a line logged by that command is measured.
			int logged = Engine.Log.Count(l => l == "Undefined command");
			Cmd(cmd);
			Assert.Equal(type, Editor.m_BallTypeDropdown.value);
			Assert.Equal(colour, Editor.m_ColorTypeDropdown.value);
			Assert.Equal(caption, Editor.m_BallTypeDropdown.captionText.text);
			Assert.Equal(((EColorType)colour).ToString(), Editor.m_ColorTypeDropdown.captionText.text);
			Assert.Equal(cmd == "xyz" ? logged + 1 : logged, Engine.Log.Count(l => l == "Undefined command"));
		}
	}

	[Fact]
	public void AHeldBallIsPlacedOnAFreeSlotOnlyAndUndoRemovesIt()
	{
		NewMap();
		Cmd("purple");
		// The mouse is moved first and Add then creates a held ball that follows the pointer onto
		// slot 0_2_1.
		Run("move 100 100", "button Add", "move " + P("0_2_1"));
		Ball held = GameObject.Find("HoldingBall").GetComponent<Ball>();
		Assert.Equal(EColorType.Purple, held.mColorType);
		Vector3 slot = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The held ball sits exactly at the pointer's world point, at z -0.1.
		Assert.Equal(new Vector3(slot.x, slot.y, -0.1f), held.transform.position);
		Run("click " + P("0_2_1"));
		Assert.Null(GameObject.Find("HoldingBall"));
		Assert.Equal(EColorType.Purple, B("0_2_1").mColorType);
		// Once placed, the ball lies within 0.01 of that point at z 0, on the slot under the
		// cursor.
		Assert.True((B("0_2_1").transform.position - new Vector3(slot.x, slot.y, 0)).magnitude < 0.01f);
		Cmd("green");
		// A click on the occupied slot and a click at the screen centre both place nothing: the
		// count stays at 1 and 0_2_1 stays purple.
		Run("button Add", "click " + P("0_2_1"), "button Add", "click 360 640");
		Assert.Null(GameObject.Find("HoldingBall"));
		Assert.Equal(1, Map.GetBallCount());
		Assert.Equal(EColorType.Purple, B("0_2_1").mColorType);
		Run("button Add");
		// Holding the right mouse button for a moment drops the held ball without placing it.
		Input.SetMouseButton(1, true);
		Run("wait 0.02");
		Input.SetMouseButton(1, false);
		Run("wait 0.05");
		Assert.Null(GameObject.Find("HoldingBall"));
		Run("button Undo");
		// A single Undo removes the one ball placed in the test.
		Assert.Equal(0, Map.GetBallCount());
	}

	[Fact]
	public void EntrysAnalyticsButtonLoadsAnalyticsEntryWhichStartsAnalytics()
	{
		Player.Start("Entry");
		// The button at the left of the row keeps the entry screen and leaves analytics unstarted;
		// the one at x 400 loads the analytics entry scene, which starts analytics with logging
		// on.
		Run("click 100 1130", "wait 0.1");
		Assert.Equal("Entry", SceneManager.GetActiveScene().name);
		Assert.False(Umeng.Analytics.Started);
		Run("click 400 1130", "wait 0.1");
		Assert.Equal("AnalyticsEntry", SceneManager.GetActiveScene().name);
		Assert.True(Umeng.Analytics.Started);
		Assert.True(Umeng.Analytics.LogEnabled);
	}

	[Fact]
	public void AButtonForAMissingSceneLeavesTheScreenAsItIs()
	{
		Player.Start("Entry");
		// The button at (400, 930) is the one whose scene is missing; the entry scene and its root
		// object stay in place.
		Run("click 400 930", "wait 0.1");
		Assert.Equal("Entry", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("Entry"));
	}
}
