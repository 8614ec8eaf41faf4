// The scenes the player registers: builders (not scene files) that create the objects and components the
// scripts expect and set the serialized fields their code reads.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Start", BuildStart);
		Engine.RegisterScene("Award", BuildAward);
		Engine.RegisterScene("Menu", BuildMenu);
		Engine.RegisterScene("Game", BuildGame);
		Engine.RegisterScene("MapEditor", BuildMapEditor);
		Engine.RegisterScene("Entry", BuildEntry);
		Engine.RegisterScene("AnalyticsEntry", BuildAnalyticsEntry);
	}

	// Every scene has a main camera (orthographic, looking along +z) and an EventSystem.
	static Camera CameraAndEvents(float orthographicSize = 6.4f)
	{
		GameObject cam = Kit.Obj("Main Camera", null, new Vector3(0f, 0f, -10f));
		cam.tag = "MainCamera";
		Camera c = cam.AddComponent<Camera>();
		c.orthographicSize = orthographicSize;
		Kit.Obj("EventSystem", null, typeof(EventSystem));
		return c;
	}

	// The menu's and game's UI buttons play the click sound.
	static void ClickSounds()
	{
		foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			foreach (Button b in root.GetComponentsInChildren<Button>(true))
				b.gameObject.AddComponent<PlayButtonClickSound>().m_SoundName = "ButtonClick";
	}

	// The shop (menu and game): counts, discount countdown, watch-ad button and one IAPItemButton per IAP reference name.
	static ShopMgr BuildShop(float w, float h)
	{
		Canvas shopCanvas = Kit.Canvas("ShopMgr");
		ShopMgr shop = shopCanvas.gameObject.AddComponent<ShopMgr>();
		Transform shopUi = Kit.Panel("ShopCanvas", shopCanvas.transform, 0, 0, w, h, true).transform;
		shop.m_ShopCanvas = shopUi.gameObject;
		shop.m_DiscountCountdown = Kit.Label("DiscountCountdown", shopUi, 0, 500);
		shop.m_SpinCount = Kit.Label("SpinCount", shopUi, -170, 420);
		shop.m_LaserCount = Kit.Label("LaserCount", shopUi, 170, 420);
		shop.m_ShowAdBtn = Kit.Button("ShowAdBtn", shopUi, 0, -450, 200, 80);
		shop.m_ShowAdBtn.onClick.AddListener(shop.OnWatchAdBtn);
		Kit.Button("ShopReturnBtn", shopUi, -290, 580, 100, 80).onClick.AddListener(shop.OnReturnBtn);
		string[] iaps = { "Spin5", "Spin10", "Spin25", "Laser5", "Laser10", "Laser25" };
		for (int i = 0; i < iaps.Length; i++)
			IapButton(Kit.Ui("IAP_" + iaps[i], shopUi, i < 3 ? -170 : 170, 250 - (i % 3) * 200, 300, 160).transform, iaps[i]);
		return shop;
	}

	static void IapButton(Transform item, string iapRefName)
	{
		IAPItemButton iap = item.gameObject.AddComponent<IAPItemButton>();
		iap.m_IapRefName = iapRefName;
		iap.m_ItemCountText = Kit.Label("Count", item, 0, 40);
		iap.m_ItemPriceText = Kit.Label("Price", item, 0, 0);
		Kit.Button("BuyBtn", item, 0, -50, 200, 60).onClick.AddListener(iap.OnClick);
	}

	static GuideMgr BuildGuide(float w, float h)
	{
		GuideMgr guide = Kit.Obj("GuideMgr", null, typeof(GuideMgr)).GetComponent<GuideMgr>();
		guide.m_Canvas = Kit.Canvas("GuideCanvas", guide.transform);
		Kit.Panel("GuideMask", guide.m_Canvas.transform, 0, 0, w, h, true);
		guide.m_Text = Kit.Label("GuideText", guide.m_Canvas.transform, 0, 0);
		return guide;
	}
}
