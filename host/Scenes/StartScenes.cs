// Scene builders for Start (the persistent GlobalObjs, logo), Award, the Umeng demo screens Entry and
// AnalyticsEntry, and the map editor.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// GlobalObjs holds every manager on itself: AdManager adds MiAdmobMgr and IAPManager the channel's billing
	// manager to their own object, and the plugins answer to "GlobalObjs". GlobalData comes first, so its Start
	// loads the saves and static tables before the others read them.
	static void BuildStart()
	{
		CameraAndEvents();
		GameObject globalObjs = Kit.Obj("GlobalObjs", null, typeof(GlobalData));
		ItemMgr itemMgr = globalObjs.AddComponent<ItemMgr>();
		itemMgr.m_ItemSprites = new ItemSpriteData[] {
			new ItemSpriteData { m_ItemID = ItemMgr.SpinItemID, m_SmallIcon = Kit.Sprite("Items/Spin"), m_BigIcon = Kit.Sprite("Items/SpinBig") },
			new ItemSpriteData { m_ItemID = ItemMgr.LaserItemID, m_SmallIcon = Kit.Sprite("Items/Laser"), m_BigIcon = Kit.Sprite("Items/LaserBig") },
		};
		globalObjs.AddComponent<SoundMgr>();
		globalObjs.AddComponent<AdManager>();
		IAPManager iap = globalObjs.AddComponent<IAPManager>();
		globalObjs.AddComponent<UnlockMgr>();
		globalObjs.AddComponent<TaskMgr>();
		globalObjs.AddComponent<UmengMgr>();
		globalObjs.AddComponent<UmengManager>();
		globalObjs.AddComponent<GameCenterMgr>();
		ScreenSwitchBlackout blackout = globalObjs.AddComponent<ScreenSwitchBlackout>();

		Canvas quit = Kit.Canvas("QuitDialogCanvas", globalObjs.transform);
		Kit.Panel("QuitDialog", quit.transform, 0, 0, 500, 300, true);
		Kit.Label("QuitText", quit.transform, 0, 60, "Quit the game?");
		Kit.Button("QuitOKBtn", quit.transform, -100, -80).onClick.AddListener(iap.OnQuitOKBtn);
		Kit.Button("QuitCancelBtn", quit.transform, 100, -80).onClick.AddListener(iap.OnQuitCancelBtn);
		iap.m_QuitDialogCanvas = quit.gameObject;

		Canvas black = Kit.Canvas("BlackoutCanvas", globalObjs.transform);
		blackout.m_BlackImage = Kit.Panel("BlackImage", black.transform, 0, 0, Screen.width, Screen.height);
		blackout.m_BlackImage.color = Color.black;

		Kit.SpriteObj("Logo", null, Vector3.zero, "UI/Logo").gameObject.AddComponent<LogoPlayer>();
		Kit.Obj("StartMgr", null, typeof(StartMgr));
	}

	// AwardDay only loads the menu (the daily reward itself is AwardMgr's, in Menu).
	static void BuildAward()
	{
		CameraAndEvents();
		Kit.Obj("AwardDay", null, typeof(AwardDay));
	}

	// The Umeng demo screens: OnGUI buttons at fixed GUI pixels.
	static void BuildEntry()
	{
		CameraAndEvents();
		Kit.Obj("Entry", null, typeof(Entry));
	}

	static void BuildAnalyticsEntry()
	{
		CameraAndEvents();
		Kit.Obj("AnalyticsEntry", null, typeof(AnalyticsEntry));
	}

	// The map editor: the board is made by MapEditor (its "GameMap"); the UI keeps to the top and bottom edges so
	// the board stays free for drag-selecting. MapEditor is made before EditorInput, so on Escape it still sees the
	// prompt open and leaves the selection alone.
	static void BuildMapEditor()
	{
		CameraAndEvents();
		MapEditor editor = Kit.Obj("MapEditor", null, typeof(MapEditor)).GetComponent<MapEditor>();
		EditorInput input = Kit.Obj("EditorInput", null, typeof(EditorInput)).GetComponent<EditorInput>();
		Transform ui = Kit.Canvas("Canvas").transform;

		editor.m_CurMapName = Kit.Label("CurMapName", ui, -200, 600);
		editor.m_CurColorCount = Kit.Label("CurColorCount", ui, 100, 600);
		editor.m_DirtySign = Kit.Label("DirtySign", ui, 330, 600, "*").gameObject;
		editor.m_BallTypeDropdown = EditorDropdown("BallTypeDropdown", ui, -200, 540, false);
		editor.m_ColorTypeDropdown = EditorDropdown("ColorTypeDropdown", ui, 100, 540, true);

		string[] names = { "CreateBtn", "OpenBtn", "SaveBtn", "AddLayerBtn", "AddOneBtn", "DeleteBtn", "ChangeColorBtn", "SelectAllBtn", "SelectNoneBtn" };
		UnityEngine.Events.UnityAction[] actions = { editor.OnCreateMapBtn, editor.OnLoadMapBtn, editor.OnSaveMapBtn, editor.OnCreateBallLayerBtn,
			editor.OnCreateOneBtn, editor.OnDeleteBalls, editor.OnChangeColorBtn, editor.OnSelectAllBtn, editor.OnSelectNoneBtn };
		for (int i = 0; i < names.Length; i++)
			Kit.Button(names[i], ui, -280 + (i % 5) * 140, -540 - (i / 5) * 70, 130, 60).onClick.AddListener(actions[i]);

		input.m_InputPanel = Kit.Panel("InputPanel", ui, 0, 0, 560, 320, true).gameObject;
		Transform panel = input.m_InputPanel.transform;
		input.m_Tip = Kit.Label("Tip", panel, 0, 90);
		input.m_InputField = Kit.Panel("InputField", panel, 0, 0, 400, 60, true).gameObject.AddComponent<InputField>();
		input.m_InputField.textComponent = Kit.Label("Text", input.m_InputField.transform, 0, 0);
		Kit.Button("OkBtn", panel, -100, -100).onClick.AddListener(input.OnOkBtn);
		Kit.Button("CancelBtn", panel, 100, -100).onClick.AddListener(input.OnCancelBtn);
	}

	// A dropdown showing its chosen option's text (and image).
	static Dropdown EditorDropdown(string name, Transform parent, float x, float y, bool withImage)
	{
		Dropdown d = Kit.Panel(name, parent, x, y, 260, 50, true).gameObject.AddComponent<Dropdown>();
		d.captionText = Kit.Label("Label", d.transform, 0, 0);
		if (withImage) d.captionImage = Kit.Panel("Image", d.transform, -100, 0, 40, 40);
		return d;
	}
}
