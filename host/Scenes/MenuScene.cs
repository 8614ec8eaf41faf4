// Scene builder for Menu: MenuMgr with its states Start (Menu_Start) and Level (Menu_Level, LevelScroller, level
// icons on two routes in world space), the daily reward, free gift, sound game, rate dialog, shop, tasks, guides.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Menu scene in one pass; the camera CameraAndEvents returns is not kept.
	/// </summary>
	static void BuildMenu()
	{
		CameraAndEvents();
		float w = Screen.width, h = Screen.height;

		// Level is made before MenuMgr: Menu_Level.Start defers AddAllIcons by 0.01 s, which falls in the frame
		// where the state machine enters its startup state; made first, it runs before the machine deactivates
		// the Level state (GetComponentsInChildren finds no icon under an inactive object).
		GameObject level = Kit.Obj("Level", null);
		// Deactivated before any component is added, so Menu_Level's and LevelScroller's Awake
		// wait until the object is first activated.
		level.SetActive(false);
		Menu_Level menuLevel = level.AddComponent<Menu_Level>();
		LevelScroller scroller = level.AddComponent<LevelScroller>();
		BuildLevelMap(level, menuLevel, scroller);

		// States start inactive: the machine activates them (Awake, OnEnable, Start), then keeps the startup one.
		GameObject mgrObj = Kit.Obj("MenuMgr", null);
		// MenuMgr's own object stays active; only its state children start inactive.
		MenuMgr menuMgr = mgrObj.AddComponent<MenuMgr>();
		// The same string as the Start child's name.
		menuMgr.mStartupStateName = "Start";
		GameObject start = Kit.Obj("Start", mgrObj.transform);
		start.SetActive(false);
		Menu_Start menuStart = start.AddComponent<Menu_Start>();
		// Level joins MenuMgr after Start, making it the second state child; passing false keeps
		// its local position at zero.
		level.transform.SetParent(mgrObj.transform, false);

		Transform startUi = Kit.Canvas("StartUI").transform;
		menuStart.m_UIRoot = startUi.gameObject;
		// The serial number label sits near the bottom, and the quit and leaderboard buttons
		// mirror each other at the top corners, (±290, 580).
		menuStart.m_SerialNumber = Kit.Label("SerialNumber", startUi, 0, -580);
		Button startBtn = Kit.Button("StartBtn", startUi, 0, -200, 240, 100);
		startBtn.onClick.AddListener(menuStart.OnStartBtn);
		startBtn.gameObject.AddComponent<MenuStartBtnBg>().m_BgSpriteList = new Sprite[] { Kit.Sprite("Menu/StartBtnBg_1"), Kit.Sprite("Menu/StartBtnBg_2") };
		Kit.Button("QuitBtn", startUi, -290, 580, 100, 80).onClick.AddListener(menuStart.OnQuitBtn);
		Kit.Button("LeaderboardBtn", startUi, 290, 580, 100, 80).onClick.AddListener(menuStart.OnClickGameCenterBtn);

		Transform levelUi = Kit.Canvas("LevelUI").transform;
		menuLevel.m_UIRoot = levelUi.gameObject;
		menuLevel.m_StarCountText = Kit.Label("StarCount", levelUi, -250, 590);
		Kit.Button("ReturnBtn", levelUi, -290, -590, 100, 80).onClick.AddListener(menuLevel.OnMenuReturnBtn);
		Kit.Button("ShopBtn", levelUi, 290, -590, 100, 80).onClick.AddListener(menuLevel.OnMenuShopBtn);
		Kit.Button("ShareBtn", levelUi, 290, -500, 100, 80).onClick.AddListener(menuLevel.OnMenuShareBtn);
		// The order is Start UI then Level UI, the same order as the state children.
		menuMgr.m_SubStateUIs = new GameObject[] { startUi.gameObject, levelUi.gameObject };

		Canvas loading = Kit.Canvas("LoadingCanvas");
		menuLevel.m_LoadingProgressCanvas = loading.gameObject;
		menuLevel.m_LoadingProgress = Kit.Ui("LoadingProgress", loading.transform, 0, -400, 500, 30, typeof(Slider)).GetComponent<Slider>();
		loading.gameObject.SetActive(false);

		// Tasks: the button shows while a task is available; its menu lists one TaskMenu row per task.
		Canvas taskCanvas = Kit.Canvas("TaskCanvas");
		menuLevel.m_TaskCanvas = taskCanvas.gameObject;
		// The group fills the task canvas. The task button root at (290, 250) starts hidden, like
		// the close button and the whole task canvas.
		GameObject groupObj = Kit.Ui("TaskButtonGroup", taskCanvas.transform, 0, 0, w, h);
		TaskButtonGroup group = groupObj.AddComponent<TaskButtonGroup>();
		GameObject taskBtnRoot = Kit.Ui("TaskButtonRoot", groupObj.transform, 290, 250, 100, 100, typeof(Animation));
		group.m_TaskButtonRootObj = taskBtnRoot;
		group.m_ButtonAnim = taskBtnRoot.GetComponent<Animation>();
		Kit.Button("TaskButton", taskBtnRoot.transform, 0, 0, 100, 100).onClick.AddListener(group.OnTaskButtonClicked);
		taskBtnRoot.SetActive(false);
		// The menu panel and its item root are 600 wide and 0 high: positioned parents with no
		// extent of their own.
		GameObject taskMenu = Kit.Ui("TaskMenuPanel", groupObj.transform, 0, 450, 600, 0, typeof(Animation));
		// Not under the button root: UpdateTaskButton shows that root while enumerating the task list, which
		// TaskInfoAwardCount.OnEnable rebuilds.
		TaskInfoAwardCount awardCount = Kit.Ui("TaskAwardCount", taskMenu.transform, 0, 100, 200, 40).AddComponent<TaskInfoAwardCount>();
		awardCount.m_SpinCount = Kit.Label("SpinCount", awardCount.transform, -50, 0);
		awardCount.m_LaserCount = Kit.Label("LaserCount", awardCount.transform, 50, 0);
		group.m_MenuUpAnimation = taskMenu.GetComponent<Animation>();
		group.m_ItemRootTrans = (RectTransform)Kit.Ui("ItemRoot", taskMenu.transform, 0, 0, 600, 0).transform;
		Button taskClose = Kit.Button("TaskMenuCloseBtn", groupObj.transform, 290, 580, 80, 80);
		taskClose.onClick.AddListener(group.OnCloseBtn);
		group.m_Closebtn = taskClose.gameObject;
		taskClose.gameObject.SetActive(false);
		// This load runs the factory from PrefabsMenu.RegisterMenu on first use; mRefreshTaskMenu
		// then points the group at itself.
		group.m_TaskMenu = Resources.Load<GameObject>("Menu/TaskMenu");
		group.mRefreshTaskMenu = group;
		taskCanvas.gameObject.SetActive(false);

		Canvas taskAward = Kit.Canvas("TaskAwardPanel");
		TaskAwardPanel taskAwardPanel = taskAward.gameObject.AddComponent<TaskAwardPanel>();
		// The award UI is a full-screen panel that takes the pointer, so while shown it stops
		// presses reaching the menu. It starts hidden while its canvas stays active.
		Transform taskAwardUi = Kit.Panel("TaskAwardUI", taskAward.transform, 0, 0, w, h, true).transform;
		taskAwardPanel.m_UIObject = taskAwardUi.gameObject;
		taskAwardPanel.m_ItemIcon = Kit.Panel("ItemIcon", taskAwardUi, 0, 120, 128, 128);
		taskAwardPanel.m_ItemCont = Kit.Label("ItemCount", taskAwardUi, 0, 20);
		taskAwardPanel.m_Text = Kit.Label("Text", taskAwardUi, 0, -80);
		Kit.Button("TaskAwardCloseBtn", taskAwardUi, 0, -250).onClick.AddListener(taskAwardPanel.OnCloseBtn);
		taskAwardUi.gameObject.SetActive(false);

		// Daily reward: the cover and the day panel (its animation slides it in and out), the item dialog.
		Canvas awardCanvas = Kit.Canvas("AwardMgr");
		AwardMgr award = awardCanvas.gameObject.AddComponent<AwardMgr>();
		// The cover layer takes the pointer over the whole screen and, unlike the dialogs, is left
		// active.
		award.m_Coverlayer = Kit.Panel("AwardCoverLayer", awardCanvas.transform, 0, 0, w, h, true);
		Transform dayPanel = Kit.Ui("EveryDayTask", awardCanvas.transform, 0, 0, 600, 700, typeof(Animation)).transform;
		award.m_EverydayTaskAniamtion = dayPanel.GetComponent<Animation>();
		award.m_SpinCount = Kit.Label("SpinCount", dayPanel, -120, 150);
		award.m_LaserCount = Kit.Label("LaserCount", dayPanel, 120, 150);
		award.m_tomorrowSpinCount = Kit.Label("TomorrowSpinCount", dayPanel, -120, 0);
		award.m_tomorrowLaserCount = Kit.Label("TomorrowLaserCount", dayPanel, 120, 0);
		// The take-award button and the checkmark share (0, -250) on the day panel.
		Button takeAward = Kit.Button("TakeAwardBtn", dayPanel, 0, -250);
		takeAward.onClick.AddListener(award.OnTakeAwardBtn);
		award.m_TakeAwardBtn = takeAward.gameObject;
		award.m_checkmark = Kit.Panel("Checkmark", dayPanel, 0, -250, 80, 80);
		Transform awardDialog = Kit.Panel("AwardDialog", awardCanvas.transform, 0, 0, 500, 500, true).transform;
		award.m_AwardDialog = awardDialog.gameObject;
		award.m_ItemIcon = Kit.Panel("ItemIcon", awardDialog, 0, 120, 128, 128);
		award.m_ItemCont = Kit.Label("ItemCount", awardDialog, 0, 20);
		award.m_Text = Kit.Label("Text", awardDialog, 0, -60);
		Kit.Button("AwardCloseBtn", awardDialog, 0, -180).onClick.AddListener(award.OnCloseBtn);
		awardDialog.gameObject.SetActive(false);
		// The health advisory is a label near the bottom of the award canvas with its own
		// HealthAdvisory component.
		award.m_HealthAdvisory = Kit.Label("HealthAdvisory", awardCanvas.transform, 0, -620).gameObject;
		award.m_HealthAdvisory.AddComponent<HealthAdvisory>();

		Canvas giftCanvas = Kit.Canvas("FreeGiftBag");
		FreeGiftBag gift = giftCanvas.gameObject.AddComponent<FreeGiftBag>();
		gift.m_CoverLayer = Kit.Panel("GiftCoverLayer", giftCanvas.transform, 0, 0, w, h, true).gameObject;
		// The gift button sits at (290, 400). Its 30 by 30 close button is a child at (45, 45), so
		// it is centred 5 pixels inside the button's top-right corner and reaches 10 pixels past
		// it.
		Button giftBtn = Kit.Button("FreegiftbagBtn", giftCanvas.transform, 290, 400, 100, 100);
		giftBtn.onClick.AddListener(gift.OnFreegiftbag);
		gift.m_FreegiftbagBtn = giftBtn.gameObject;
		Button giftClose = Kit.Button("GiftCloseBtn", giftBtn.transform, 45, 45, 30, 30);
		giftClose.onClick.AddListener(gift.CloseFreegiftbag);
		gift.m_CloseBtn = giftClose.gameObject;
		Transform giftDialog = Kit.Panel("GetPropsBg", giftCanvas.transform, 0, 0, 500, 400, true).transform;
		gift.m_GetPropsBg = giftDialog.gameObject;
		Button giftOk = Kit.Button("GiftOkBtn", giftDialog, -100, -120);
		giftOk.onClick.AddListener(gift.OnOkBtn);
		gift.m_OkBtn = giftOk.gameObject;
		Kit.Button("GiftDialogCloseBtn", giftDialog, 100, -120).onClick.AddListener(gift.OnCloseBtn);
		// The cover and the dialog start hidden, while the gift button stays shown.
		gift.m_CoverLayer.SetActive(false);
		giftDialog.gameObject.SetActive(false);

		// Sound game: the dial turns on its own; items 1 and 2 are its awards in turn.
		Canvas soundCanvas = Kit.Canvas("SoundGame");
		SoundGame soundGame = soundCanvas.gameObject.AddComponent<SoundGame>();
		Transform soundUi = Kit.Ui("SoundGameUI", soundCanvas.transform, -290, 400, 120, 220).transform;
		soundGame.m_UIRoot = soundUi.gameObject;
		// The rect button covers the whole sound UI and is built first, so the dial, sliders and
		// labels lie over it. The panels and labels do not take the pointer (Panel's default, and
		// Label sets raycastTarget off), so presses on them reach the rect.
		Kit.Button("SoundGameRect", soundUi, 0, 0, 120, 220).onClick.AddListener(soundGame.OnClickSoundGameRect);
		soundGame.m_RotationTarget = Kit.Panel("Dial", soundUi, 0, 50, 100, 100).gameObject;
		soundGame.m_VolumeSlider = Kit.Ui("VolumeSlider", soundUi, 0, -15, 100, 10, typeof(Slider)).GetComponent<Slider>();
		soundGame.m_Progress = Kit.Ui("Progress", soundUi, 0, -35, 100, 10, typeof(Slider)).GetComponent<Slider>();
		soundGame.m_RotationCount = Kit.Label("RotationCount", soundUi, 0, -55);
		soundGame.m_ItemIcon = Kit.Panel("ItemIcon", soundUi, 0, -90, 50, 50);
		soundGame.m_ItemCount = Kit.Label("ItemCount", soundGame.m_ItemIcon.transform, 20, -20);
		soundGame.m_QuestionMark = Kit.Panel("QuestionMark", soundUi, 50, 100, 30, 30);
		// Parallel arrays: index 0 is spin with its icon, and index 1 is laser.
		soundGame.m_ProductionItemIDs = new ushort[] { ItemMgr.SpinItemID, ItemMgr.LaserItemID };
		soundGame.m_ProtuctionItemIcons = new Sprite[] { Kit.Sprite("Items/Spin"), Kit.Sprite("Items/Laser") };

		// Rate dialog: one store URL per GlobalDefine.EChannel value.
		Canvas rateCanvas = Kit.Canvas("RateMgr");
		RateMgr rate = rateCanvas.gameObject.AddComponent<RateMgr>();
		Transform rateUi = Kit.Panel("RateUI", rateCanvas.transform, 0, 0, 500, 300, true).transform;
		rate.m_RateUI = rateUi.gameObject;
		Kit.Button("RateYesBtn", rateUi, -100, -80).onClick.AddListener(rate.OnYesBtn);
		Kit.Button("RateNoBtn", rateUi, 100, -80).onClick.AddListener(rate.OnNoBtn);
		rate.m_UrlsForPlatform = new string[] { "https://www.apple.com/app-store/", "https://play.google.com/store/apps",
			"http://localhost/", "http://app.vivo.com.cn/", "http://store.oppomobile.com/", "http://app.mi.com/" };
		// The rate UI takes the pointer and starts hidden.
		rateUi.gameObject.SetActive(false);

		// The shop and guide are built as in the Game scene, then their canvases are hidden at
		// once.
		BuildShop(w, h).m_ShopCanvas.SetActive(false);
		BuildGuide(w, h).m_Canvas.gameObject.SetActive(false);

		Kit.Obj("AutoReturnStartScene", null, typeof(AutoReturnStartScene));
		ClickSounds();
	}

	// World space, 100 px = 1 unit: route 1 holds levels 1..10 upward from the bottom of the screen, route 2 levels
	// 11..20 above it, each with a split line over its last level. The edge markers bound how far LevelScroller
	// lets the icons (and, by the same fraction, the backgrounds) scroll.
	static void BuildLevelMap(GameObject level, Menu_Level menuLevel, LevelScroller scroller)
	{
		Transform bgRoot = Kit.Obj("LevelBgRoot", level.transform).transform;
		// The two backgrounds stand 12.8 units apart at z 1, behind the icons at z 0.
		Kit.SpriteObj("Bg_1", bgRoot, new Vector3(0f, 0f, 1f), "Menu/LevelBg_1");
		Kit.SpriteObj("Bg_2", bgRoot, new Vector3(0f, 12.8f, 1f), "Menu/LevelBg_2");
		scroller.m_LevelBgRoot = bgRoot.gameObject;
		// The background edges span y -6.4 to 19.2 (25.6 units) and the icon edges -6.4 to 25.6
		// (32 units), so the icon span is 6.4 units longer.
		scroller.m_BgDownEdge = Kit.Obj("BgDownEdge", bgRoot, new Vector3(0f, -6.4f, 0f)).transform;
		scroller.m_BgUpEdge = Kit.Obj("BgUpEdge", bgRoot, new Vector3(0f, 19.2f, 0f)).transform;

		Transform iconRoot = Kit.Obj("LevelIconRoot", level.transform).transform;
		scroller.m_LevelIconRoot = iconRoot.gameObject;
		scroller.m_IconDownEdge = Kit.Obj("IconDownEdge", iconRoot, new Vector3(0f, -6.4f, 0f)).transform;
		scroller.m_IconUpEdge = Kit.Obj("IconUpEdge", iconRoot, new Vector3(0f, 25.6f, 0f)).transform;
		menuLevel.m_LevelScroller = scroller;

		Sprite[] stars = { Kit.Sprite("Menu/Stars_0"), Kit.Sprite("Menu/Stars_1"), Kit.Sprite("Menu/Stars_2"), Kit.Sprite("Menu/Stars_3") };
		Sprite normal = Kit.Sprite("Menu/LevelIcon"), grey = Kit.Sprite("Menu/LevelIconGrey");
		// The x offsets cycle every four levels: level m uses xs[(m - 1) % 4], so levels 1, 3 and
		// 5 sit at 0, level 2 at 1.4 and level 4 at -1.4.
		float[] xs = { 0f, 1.4f, 0f, -1.4f };
		for (int r = 1; r <= 2; r++)
		{
			// Each route is raised 15 units above the one before, and a level's y within its route
			// is -5 + 1.5 (m - 1). Route 1 thus runs from -5 to 8.5, and level 3 of route 2 lands
			// at world y 15 - 5 + 3 = 13.
			Transform route = Kit.Obj("Route_" + r, iconRoot, new Vector3(0f, (r - 1) * 15f, 0f)).transform;
			for (int m = 1; m <= 10; m++)
			{
				// Icon names repeat on each route (Level_1 to Level_10); only the route's name
				// tells them apart.
				GameObject icon = Kit.SpriteObj("Level_" + m, route, new Vector3(xs[(m - 1) % 4], -5f + (m - 1) * 1.5f, 0f), null).gameObject;
				// Each icon starts grey; LevelIcon holds both the normal and the grey sprites and
				// the four star sprites, index 0 to 3.
				icon.GetComponent<SpriteRenderer>().sprite = grey;
				// The 1.2 by 1.2 box is the icon's only collider. The SpriteButton names the Level
				// object, where Menu_Level sits, and the message "OnLevelIconClick".
				icon.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
				SpriteButton button = icon.AddComponent<SpriteButton>();
				button.m_MsgTarget = level;
				button.m_MsgName = "OnLevelIconClick";
				LevelIcon li = icon.AddComponent<LevelIcon>();
				// The number TextMesh gets no text here.
				li.levelNumberText = Kit.Obj("Number", icon.transform, typeof(TextMesh)).GetComponent<TextMesh>();
				li.stars = Kit.SpriteObj("Stars", icon.transform, new Vector3(0f, -0.5f, -0.01f), null);
				li.starsSprites = stars;
				li.normalLevelIcon = normal;
				li.greyLevelIcon = grey;
			}
			// At local y 9.25 the split line sits 0.75 above the route's last level at 8.5.
			LevelSplitLine line = Kit.SpriteObj("SplitLine", route, new Vector3(0f, 9.25f, 0f), "Menu/SplitLine").gameObject.AddComponent<LevelSplitLine>();
			line.m_StarCountText = Kit.Obj("StarCount", line.transform, typeof(TextMesh)).GetComponent<TextMesh>();
			// Both tips share (0.8, 0) beside the star count, and each carries a fixed text.
			line.m_Tip_En = Kit.Obj("Tip_En", line.transform, new Vector3(0.8f, 0f, 0f), typeof(TextMesh));
			line.m_Tip_En.GetComponent<TextMesh>().text = "more stars to unlock";
			line.m_Tip_Cn = Kit.Obj("Tip_Cn", line.transform, new Vector3(0.8f, 0f, 0f), typeof(TextMesh));
			line.m_Tip_Cn.GetComponent<TextMesh>().text = "颗星解锁";
		}

		// The glow and the three-star sign start at the Level object's origin and stay active.
		menuLevel.m_CurLevelGlow = Kit.SpriteObj("CurLevelGlow", level.transform, Vector3.zero, "Menu/CurLevelGlow").gameObject;
		menuLevel.m_Challenge3StarsSign = Kit.SpriteObj("Challenge3StarsSign", level.transform, Vector3.zero, "Menu/Challenge3Stars").gameObject;
	}
}
