// The scenes the player registers: builders (not scene files) that create the objects and components the
// scripts expect and set the serialized fields their code reads (shared/DESIGN.md, "Scenes").
using UnityEngine;
using UnityEngine.EventSystems;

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
}
