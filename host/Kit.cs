// Helpers the scene and prefab builders share: objects, sprites and screen-space UI.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = Obj(name, parent, components);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A sprite over a placeholder texture of Assets/Resources (or a blank 8x8 one when there is none).
	public static Sprite Sprite(string path, float pixelsPerUnit = 100f)
	{
		Texture2D tex = Resources.Load(path) as Texture2D ?? new Texture2D(8, 8);
		Sprite s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
		s.name = Path.GetFileName(path);
		return s;
	}

	public static SpriteRenderer SpriteObj(string name, Transform parent, Vector3 localPosition, string sprite)
	{
		SpriteRenderer sr = Obj(name, parent, localPosition).AddComponent<SpriteRenderer>();
		if (sprite != null) sr.sprite = Sprite(sprite);
		return sr;
	}

	// An overlay canvas: its RectTransform covers the screen, so UI positions are screen pixels.
	public static Canvas Canvas(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent, typeof(RectTransform));
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(Screen.width, Screen.height);
		rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		return go.AddComponent<Canvas>();
	}

	// A UI object at (x, y) pixels from its parent's centre, w by h pixels.
	public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
	{
		GameObject go = Obj(name, parent, typeof(RectTransform));
		var rt = (RectTransform)go.transform;
		rt.localPosition = new Vector3(x, y, 0f);
		rt.sizeDelta = new Vector2(w, h);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static Text Label(string name, Transform parent, float x, float y, string text = "")
	{
		Text t = Ui(name, parent, x, y, 160, 40).AddComponent<Text>();
		t.text = text;
		t.raycastTarget = false;
		return t;
	}

	public static Image Panel(string name, Transform parent, float x, float y, float w, float h, bool blocksPointer = false)
	{
		Image img = Ui(name, parent, x, y, w, h).AddComponent<Image>();
		img.raycastTarget = blocksPointer;
		return img;
	}

	// A UI button: an Image that takes the pointer, and a Button.
	public static Button Button(string name, Transform parent, float x, float y, float w = 120, float h = 60)
	{
		Image img = Panel(name, parent, x, y, w, h, true);
		return img.gameObject.AddComponent<Button>();
	}
}
