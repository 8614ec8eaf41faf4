// Scene builder for Game: GameLogic with its states Ready, Game and Result; the shooter, walls, scene background,
// centre fish, score bar, items, tips, guide, shop and in-game menu. The play UI is a screen-space-camera canvas
// (100 px = 1 world unit, centred on the camera), so the positions the scripts read from it (score-bar stars, win
// stars, the battery) are world positions as the board's; the guide, shop and three-star tip are overlay canvases.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds every object of the Game scene in one pass, and the order matters where one object
	/// reads another's transform, as the battery does below.
	/// </summary>
	static void BuildGame()
	{
		Camera cam = CameraAndEvents();
		float w = Screen.width, h = Screen.height;
		// Half the view's extent in world units: with an orthographicSize of 6.4 on a 720 by 1280
		// screen, halfH is 6.4 and halfW is 3.6, which is where the side walls stand.
		float halfW = cam.orthographicSize * w / h, halfH = cam.orthographicSize;
		// Height of the up panel in canvas pixels; at 100 px a unit it is 1.5 world units, which
		// the top wall subtracts from halfH.
		const float upH = 150f;

		// World: the scene background (GS_Ready adds the level's SceneBg/<map> under it), the octopus and the shooter,
		// whose battery is at the bottom centre with the queue to its right.
		SpriteRenderer sceneBgRenderer = Kit.SpriteObj("SceneBg", null, new Vector3(0f, 0f, 5f), "Textures/SceneBg");
		SceneBg sceneBg = sceneBgRenderer.gameObject.AddComponent<SceneBg>();
		Animator octopus = Kit.SpriteObj("Octopus", null, new Vector3(-1.2f, -5.5f, 0f), "Textures/Octopus").gameObject.AddComponent<Animator>();

		Shooter shooter = Kit.Obj("Shooter", null, typeof(Shooter)).GetComponent<Shooter>();
		shooter.m_BatteryPosition = Kit.Obj("BatteryPosition", shooter.transform, new Vector3(0f, -4.8f, 0f));
		// Queue slot 0 is the ball on deck at full size. Slots 1 to 4 are shrunk to 0.8, and each
		// gets a waiting spot m_BallPosition[i - 1] at x 0.3 + 0.7 i (1.0, 1.7, 2.4 and 3.1) at y
		// -5.7. The queue balls themselves all start at the shooter's origin.
		shooter.m_ShootingQueue = new GameObject[5];
		shooter.m_BallPosition = new GameObject[4];
		for (int i = 0; i < 5; i++)
		{
			shooter.m_ShootingQueue[i] = Kit.SpriteObj("QueueBall_" + i, shooter.transform, Vector3.zero, "Balls/Rand").gameObject;
			if (i == 0) continue;
			shooter.m_ShootingQueue[i].transform.localScale = 0.8f * Vector3.one;
			shooter.m_BallPosition[i - 1] = Kit.Obj("BallPosition_" + i, shooter.transform, new Vector3(0.3f + 0.7f * i, -5.7f, 0f));
		}
		// The temporary ball and both item effects start at the battery's position, (0, -4.8).
		shooter.m_TempBall = Kit.SpriteObj("TempBall", shooter.transform, new Vector3(0f, -4.8f, 0f), "Balls/Rand").gameObject;
		shooter.m_LaserOnEffect = Kit.Obj("LaserOnEffect", shooter.transform, new Vector3(0f, -4.8f, 0f));
		shooter.m_LightningOnEffect = Kit.Obj("LightningOnEffect", shooter.transform, new Vector3(0f, -4.8f, 0f));
		shooter.m_ShootingLine = Kit.Obj("ShootingLine", shooter.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
		shooter.m_ShootingLine.gameObject.SetActive(false);
		// Two looping frame arrays, the aim-line frames and the laser-line ones; the laser button
		// below also calls OnUseItemClicked on this component.
		FrameAnimForLine lineFrames = shooter.m_ShootingLine.gameObject.AddComponent<FrameAnimForLine>();
		lineFrames.mFrames = new Texture[] { Kit.Sprite("Textures/AimLine_1").texture, Kit.Sprite("Textures/AimLine_2").texture };
		lineFrames.mUseTtem = new Texture[] { Kit.Sprite("Textures/LaserLine_1").texture, Kit.Sprite("Textures/LaserLine_2").texture };
		lineFrames.mEndActionType = FrameAnimForLine.EAnimEndAction.Loop;
		shooter.m_OctopusAnimator = octopus;

		// Walls at the screen edges, their colliders outside the screen; Walls moves the top one under the up panel.
		Walls walls = Kit.Obj("Walls", null, typeof(Walls)).GetComponent<Walls>();
		// Each wall's box is offset by half its thickness away from the screen, so it lies wholly
		// outside: the left box spans x -halfW - 1 to -halfW. The boxes are 40 units long and 2
		// deep.
		walls.m_LeftWall = GameWall("LeftWall", walls.transform, new Vector3(-halfW, 0f, 0f), new Vector3(-0.5f, 0f, 0f), new Vector3(1f, 40f, 2f));
		walls.m_RightWall = GameWall("RightWall", walls.transform, new Vector3(halfW, 0f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(1f, 40f, 2f));
		// The top wall stands at the up panel's lower edge, 6.4 - 1.5 = 4.9 in the example above,
		// with its box spanning y 4.9 to 5.9.
		walls.m_TopWall = GameWall("TopWall", walls.transform, new Vector3(0f, halfH - upH / 100f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(40f, 1f, 2f));
		walls.m_BottomWall = GameWall("BottomWall", walls.transform, new Vector3(0f, -halfH, 0f), new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 2f));

		FishMgr fishMgr = Kit.Obj("FishMgr", null, typeof(FishMgr)).GetComponent<FishMgr>();
		// Loading this path runs the CenterFish factory that PrefabsGame registered.
		fishMgr.m_StarPrefab = Resources.Load<GameObject>("Game/CenterFish");
		fishMgr.m_SharRotationPoint = Kit.Obj("FishRotationPoint", fishMgr.transform);
		fishMgr.m_ScoreBarTrans = Kit.Obj("FishSpawnPoint", fishMgr.transform).transform;

		// The play UI.
		Canvas canvas = Kit.Canvas("GameCanvas");
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = cam;
		canvas.transform.position = Vector3.zero;
		// The scale is 2 halfH / h world units per canvas pixel, 12.8 / 1280 = 0.01 in the
		// example, so 100 px make one unit and, with the canvas at the origin, canvas pixel (0, 0)
		// is the world origin. Both must be set before any world position is copied in, as the
		// battery's is.
		canvas.transform.localScale = (2f * halfH / h) * Vector3.one;
		Transform ui = canvas.transform;
		walls.m_UIPanelCanvas = canvas;

		// The up panel hangs from the canvas's top edge (its anchor), as Walls reads it.
		Transform upAnchor = Kit.Ui("UpAnchor", ui, 0, h / 2, w, 0).transform;
		// The anchor above has zero height and sits at the canvas's top edge, y h / 2; the panel's
		// centre is upH / 2 below it, so with h 1280 the panel spans canvas y 490 to 640, world
		// 4.9 to 6.4, where the top wall stands.
		Transform upPanel = Kit.Panel("UpPanel", upAnchor, 0, -upH / 2, w, upH).transform;
		walls.m_UIUpPanel = upPanel.gameObject;

		ScoreBar scoreBar = Kit.Ui("ScoreBar", upPanel, 0, 0, 360, 60).AddComponent<ScoreBar>();
		scoreBar.m_ScoreProgress = Kit.Ui("ScoreProgress", scoreBar.transform, 0, 0, 360, 30, typeof(Slider)).GetComponent<Slider>();
		scoreBar.m_StarList = new Image[3];
		scoreBar.m_NomalFishSprites = new Sprite[3];
		scoreBar.m_CageFishSprites = new Sprite[3];
		// Three score stars all sit at the score bar's centre. The first shows the normal fish
		// sprite and the other two the cage sprites of their own index; texture names count from
		// 1.
		for (int i = 0; i < 3; i++)
		{
			scoreBar.m_NomalFishSprites[i] = Kit.Sprite("Textures/ScoreFish_" + (i + 1));
			scoreBar.m_CageFishSprites[i] = Kit.Sprite("Textures/ScoreFishCage_" + (i + 1));
			scoreBar.m_StarList[i] = Kit.Panel("Star" + (i + 1), scoreBar.transform, 0, 0, 40, 40);
			scoreBar.m_StarList[i].sprite = i == 0 ? scoreBar.m_NomalFishSprites[0] : scoreBar.m_CageFishSprites[i];
		}
		scoreBar.m_ScorePassStarEffectPrefab = Resources.Load<GameObject>("Game/ScorePassStarEffect");

		// The down panel covers the bottom 220 pixels, with its centre at -h / 2 + 110.
		Transform downPanel = Kit.Panel("DownPanel", ui, 0, -h / 2 + 110, w, 220).transform;
		Image battery = Kit.Panel("Battery", downPanel, 0, 0, 80, 120);
		// Copies the battery position's world point onto the UI image; with the example scale,
		// world y -4.8 lands 480 pixels below the canvas centre.
		battery.transform.position = shooter.m_BatteryPosition.transform.position;
		battery.gameObject.AddComponent<BatteryRotate>();

		// The item tip may show up to 100 times and the spin and laser tips once each, with the
		// spin and laser tips sharing one spot. The fourth argument is a string reference name.
		UseItemTip itemTip = GameTip("ItemTip", ui, 0, -250, "达到本关最大使用次数提示", 100);
		UseItemTip spinTip = GameTip("SpinTip", ui, 0, -150, "使用漩涡提示", 1);
		UseItemTip laserTip = GameTip("LaserTip", ui, 0, -150, "使用激光提示", 1);
		// The spin button sits above the laser button at the panel's left. Both share the item
		// tip, and their lock ids are 3 and 4.
		GameItemBtn("SpinBtn", downPanel, -300, 40, ItemMgr.SpinItemID, 3, itemTip);
		// A click on the laser button runs both ItemBtn.OnItemClicked and the aim line's
		// OnUseItemClicked.
		GameItemBtn("LaserBtn", downPanel, -300, -70, ItemMgr.LaserItemID, 4, itemTip).onClick.AddListener(lineFrames.OnUseItemClicked);

		// Logic: the states start active, so the machine's first frame runs each one's Start.
		GameLogic logic = Kit.Obj("GameLogic", null, typeof(GameLogic)).GetComponent<GameLogic>();
		// The startup name is the same string as the name of the Ready state object below.
		logic.mStartupStateName = "Ready";
		GS_Ready ready = Kit.Obj("Ready", logic.transform, typeof(GS_Ready)).GetComponent<GS_Ready>();
		GS_Game game = Kit.Obj("Game", logic.transform, typeof(GS_Game)).GetComponent<GS_Game>();
		GS_Result result = Kit.Obj("Result", logic.transform, typeof(GS_Result)).GetComponent<GS_Result>();

		// The ready screen's own texts, shown while the Ready state is on.
		Transform readyUi = Kit.Canvas("ReadyCanvas", ready.transform).transform;
		ready.m_SceneBg = sceneBgRenderer;
		// The ready texts sit on a canvas that is a child of the Ready state object, so they are
		// active in the hierarchy only while that object is.
		ready.m_LevelNumber = Kit.Label("LevelNumber", readyUi, 0, 100);
		ready.m_TotalStarText = Kit.Label("TotalStar", readyUi, 0, 0);

		game.m_SceneBg = sceneBg;
		game.m_UpPanelUI = upPanel.gameObject;
		game.m_DownPanelUI = downPanel.gameObject;
		game.m_UseSpinTip = spinTip;
		game.m_UseLaserTip = laserTip;
		game.m_Walls = walls;
		game.m_OctopusAnimator = octopus;

		// In-game menu: the last sub button is the one the others fold into.
		Button menuBtn = Kit.Button("GameMenuBtn", upPanel, 300, 0, 100, 100);
		GameMenuBtn gameMenu = menuBtn.gameObject.AddComponent<GameMenuBtn>();
		menuBtn.onClick.AddListener(gameMenu.ToggleSubmenu);
		// The menu button sits at the up panel's right. Its three sub buttons go 110, 190 and 270
		// pixels below it, beyond the panel's 75-pixel half height.
		Button shareBtn = Kit.Button("GameShareBtn", upPanel, 300, -270, 100, 70);
		shareBtn.onClick.AddListener(game.OnShareBtn);
		Button shopBtn = Kit.Button("GameShopBtn", upPanel, 300, -190, 100, 70);
		shopBtn.onClick.AddListener(game.OnShopBtn);
		Button returnBtn = Kit.Button("GameReturnBtn", upPanel, 300, -110, 100, 70);
		returnBtn.onClick.AddListener(game.OnReturnBtn);
		gameMenu.m_SubMenuBtns = new GameObject[] { shareBtn.gameObject, shopBtn.gameObject, returnBtn.gameObject };

		// The octopus and shooter objects are passed as the objects the win screen closes.
		BuildGameResult(result, ui, w, h, downPanel.gameObject, octopus.gameObject, shooter.gameObject);

		// Overlays: the three-star tip, the shop, the guide (they take the pointer while shown).
		TipOf3Stars tip3 = Kit.Obj("TipOf3Stars", null, typeof(TipOf3Stars)).GetComponent<TipOf3Stars>();
		Canvas tipCanvas = Kit.Canvas("TipOf3StarsCanvas", tip3.transform);
		tip3.mUIObject = tipCanvas.gameObject;
		// The mask is fully transparent yet takes the pointer, so while the tip canvas is active
		// it stops presses over the whole screen.
		tip3.mBlackMask = Kit.Panel("TipBlackMask", tipCanvas.transform, 0, 0, w, h, true);
		tip3.mBlackMask.color = new Color(0f, 0f, 0f, 0f);
		Kit.Panel("TipOf3StarsImage", tipCanvas.transform, 0, 100, 500, 400);
		Button tapToContinue = Kit.Button("TapToContinue", tipCanvas.transform, 0, -300, 300, 80);
		tapToContinue.onClick.AddListener(tip3.OnCloseBtn);
		tip3.mTapToContinue = tapToContinue.gameObject;

		// Unlike the menu scene, the objects the shop and guide builders return are not
		// deactivated here.
		BuildShop(w, h);
		BuildGuide(w, h);

		Kit.Obj("AutoReturnStartScene", null, typeof(AutoReturnStartScene));
		ClickSounds();
	}

	// The result screens (in the play canvas: the fish swim to the win stars), and the award/unlock panel over them.
	static void BuildGameResult(GS_Result result, Transform ui, float w, float h, GameObject downPanel, params GameObject[] closeOnWin)
	{
		// The free gift bag slot sits at (290, 400) in play-canvas pixels, the same spot the
		// menu's gift button uses.
		result.m_FreeGiftBag = Kit.Ui("FreeGiftBag", ui, 290, 400, 100, 100);
		result.m_GameDownPanel = downPanel;

		Transform win = Kit.Ui("WinUI", ui, 0, 0, w, h).transform;
		result.m_WinUI = win.gameObject;
		// The win and lose roots are full-screen containers; their black backgrounds are Panels
		// without blocksPointer, so they do not take the pointer themselves.
		result.m_Win_BlackBg = Kit.Panel("WinBlackBg", win, 0, 0, w, h);
		result.m_Win_BlackBg.color = Color.black;
		result.m_WinBg = Kit.Panel("WinBg", win, 0, 50, 600, 900);
		result.m_Win_Stars = new GameObject[3];
		result.m_Win_Compliments = new GameObject[3];
		result.m_Win_ComplimentCount = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// The win stars sit at x -150, 0 and 150, the middle one 40 pixels higher. The
			// compliment rows go down 70 pixels each from y 50, with their counts beside them at x
			// 80.
			result.m_Win_Stars[i] = Kit.Panel("WinStar" + (i + 1), win, -150 + 150 * i, i == 1 ? 340 : 300, 100, 100).gameObject;
			result.m_Win_Compliments[i] = Kit.Panel("Compliment" + (i + 1), win, -80, 50 - 70 * i, 160, 60).gameObject;
			result.m_Win_ComplimentCount[i] = Kit.Label("ComplimentCount" + (i + 1), win, 80, 50 - 70 * i);
		}
		result.m_Win_ScoreBg = Kit.Panel("ScoreBg", win, 0, 150, 300, 60).gameObject;
		result.m_Win_ScoreText = Kit.Label("ScoreText", result.m_Win_ScoreBg.transform, 0, 0);
		result.m_Win_ReturnBtn = GameResultBtn("WinReturnBtn", win, -200, -300, result.OnReturnButton);
		result.m_Win_RestartBtn = GameResultBtn("WinRestartBtn", win, 0, -300, result.OnRestartButton);
		result.m_Win_ContinueBtn = GameResultBtn("WinContinueBtn", win, 200, -300, result.OnContinueButton);
		result.m_Win_GameCenterBtn = GameResultBtn("WinGameCenterBtn", win, 250, 450, result.OnClickGameCenterBtn);
		result.m_WatchAdGet3StarsBtn = GameResultBtn("WatchAdGet3StarsBtn", win, 0, -180, result.OnClickWatchAdGet3StarsBtn);
		result.m_Win_AutoNextProgress = Kit.Ui("AutoNextProgress", win, 0, -380, 400, 20, typeof(Slider)).GetComponent<Slider>();
		result.m_Win_NextLevelLockedTip = GameTip("NextLevelLockedTip", win, 0, -450, "下一关未解锁提示", 1);
		result.m_Win_NeedToCloseObjs = closeOnWin;

		Transform lose = Kit.Ui("LoseUI", ui, 0, 0, w, h).transform;
		result.m_LoseUI = lose.gameObject;
		Kit.Panel("LoseBlackBg", lose, 0, 0, w, h).color = new Color(0f, 0f, 0f, 0.85f);
		result.m_Lose_UseItemTip = Kit.Panel("LoseUseItemTip", lose, 0, 350, 500, 120).gameObject;
		// The spin, buy and ad sub-UIs share one 300 by 300 spot at (0, 100), and none is hidden
		// here.
		Transform spinUi = Kit.Ui("UseSpinItemUI", lose, 0, 100, 300, 300).transform;
		result.m_Lose_UseSpinItemUI = spinUi.gameObject;
		result.m_Lose_UseSpinItemBg = Kit.Panel("UseSpinItemBg", spinUi, 0, 0, 260, 260);
		// The spin button's object is not kept; only its listener links it to the result state.
		GameResultBtn("UseSpinItemBtn", spinUi, 0, 0, result.OnUseSpinItemToContinue);
		result.m_Lose_SpinCountText = Kit.Label("SpinCountText", spinUi, 80, -80);
		Transform buyUi = Kit.Ui("BuyItemUI", lose, 0, 100, 300, 300).transform;
		result.m_Lose_BuyItemUI = buyUi.gameObject;
		IapButton(buyUi, "Spin5");
		Transform adUi = Kit.Ui("AdSpinUI", lose, 0, 100, 300, 300).transform;
		result.m_Lose_AdSpinUI = adUi.gameObject;
		GameResultBtn("AdContinueBtn", adUi, 0, 0, result.OnAdContinueBtn);
		result.m_Lose_FalledOctopus = Kit.Panel("FalledOctopus", lose, 0, 100, 200, 200).gameObject;
		result.m_Lose_ReturnBtn = GameResultBtn("LoseReturnBtn", lose, -150, -300, result.OnReturnButton);
		result.m_Lose_RestartBtn = GameResultBtn("LoseRestartBtn", lose, 150, -300, result.OnRestartButton);

		// A third full-screen layer, built after win and lose and so drawn over them. Its two
		// titles overlap, as do the two glows, which are centred on the item icon.
		GameResultAwardItemPanel award = Kit.Ui("AwardItemPanel", ui, 0, 0, w, h).AddComponent<GameResultAwardItemPanel>();
		Transform a = award.transform;
		award.m_BlackBg = Kit.Panel("AwardBlackBg", a, 0, 0, w, h);
		award.m_AwardTitle = Kit.Panel("AwardTitle", a, 0, 320, 400, 80).gameObject;
		award.m_UnlockTitle = Kit.Panel("UnlockTitle", a, 0, 320, 400, 80).gameObject;
		award.m_Glows = new GameObject[] { Kit.Panel("Glow1", a, 0, 120, 300, 300).gameObject, Kit.Panel("Glow2", a, 0, 120, 260, 260).gameObject };
		award.m_ItemIcon = Kit.Panel("ItemIcon", a, 0, 120, 128, 128);
		award.m_ItemCont = Kit.Label("ItemCount", a, 70, 60);
		award.m_TextBg = Kit.Panel("TextBg", a, 0, -100, 500, 150).gameObject;
		award.m_Text = Kit.Label("Text", award.m_TextBg.transform, 0, 0);
		award.m_ReturnBtn = GameResultBtn("AwardReturnBtn", a, 0, -300, award.OnReturnBtn);
		result.m_AwardPanel = award;
	}

	/// <summary>
	/// A wall is tagged and layered "Wall", which relies on Player.Setup having named layer 10; its
	/// MeshRenderer has no mesh assigned here.
	/// </summary>
	static GameObject GameWall(string name, Transform parent, Vector3 pos, Vector3 center, Vector3 size)
	{
		GameObject wall = Kit.Obj(name, parent, pos, typeof(MeshRenderer));
		wall.tag = "Wall";
		wall.layer = LayerMask.NameToLayer("Wall");
		BoxCollider box = wall.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return wall;
	}

	/// <summary>
	/// A 500 by 100 tip with its background and text both centred; the string reference and the
	/// show limit are stored as given.
	/// </summary>
	static UseItemTip GameTip(string name, Transform parent, float x, float y, string strRef, int maxShowCount)
	{
		UseItemTip tip = Kit.Ui(name, parent, x, y, 500, 100).AddComponent<UseItemTip>();
		tip.m_StringRefName = strRef;
		tip.m_MaxShowCount = maxShowCount;
		tip.m_TipBg = Kit.Panel("Bg", tip.transform, 0, 0, 500, 100);
		tip.m_TipText = Kit.Label("Text", tip.transform, 0, 0);
		return tip;
	}

	/// <summary>
	/// A 100 by 100 item button, with the cooldown label centred and the count label at (35, -35)
	/// in the lower-right.
	/// </summary>
	static Button GameItemBtn(string name, Transform parent, float x, float y, ushort itemId, ushort lockId, UseItemTip tip)
	{
		Button b = Kit.Button(name, parent, x, y, 100, 100);
		ItemBtn itemBtn = b.gameObject.AddComponent<ItemBtn>();
		itemBtn.m_ItemID = itemId;
		itemBtn.m_LockID = lockId;
		itemBtn.m_ItemTip = tip;
		itemBtn.m_CDText = Kit.Label("CD", b.transform, 0, 0);
		itemBtn.mCountText = Kit.Label("Count", b.transform, 35, -35);
		b.onClick.AddListener(itemBtn.OnItemClicked);
		return b;
	}

	/// <summary>
	/// Result buttons keep Kit.Button's default size of 120 by 60. As with every listener added in
	/// these builders, the listener is not persistent, so Player's call command cannot find the
	/// button.
	/// </summary>
	static GameObject GameResultBtn(string name, Transform parent, float x, float y, UnityEngine.Events.UnityAction action)
	{
		Button b = Kit.Button(name, parent, x, y);
		b.onClick.AddListener(action);
		return b.gameObject;
	}
}
