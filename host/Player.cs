// The player's commands: wait, scene, press/move/release/click, call, key, button,
// type, dump, mobile. The tests drive the game through the same commands.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
	// Registers layers, prefabs and scenes; the repository root holds Assets/Resources.
	public static void Setup(string root)
	{
		Engine.Reset();
		Engine.ResourcesFolder = Path.Combine(root, "Assets", "Resources");
		Engine.LayerNames[8] = "Ball";
		Engine.LayerNames[9] = "BallCenter";
		Engine.LayerNames[10] = "Wall";
		Engine.LayerNames[11] = "FlyBall";
		Prefabs.Register();
		Scenes.Register();
	}

	// Unity's player opens "Start"; the map editor is a scene of its own, opened first like in the editor.
	public static void Start(string scene = "Start") { Engine.LoadFirstScene(scene); }

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static string Run(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return null;
		switch (a[0])
		{
			case "wait": Engine.Seconds(F(a[1])); break;
			case "scene": SceneManager.LoadScene(a[1]); Engine.Frame(); break;
			case "mobile": Engine.MobilePlatform = a[1] == "on"; break;
			case "press": Input.SetPointer(F(a[1]), F(a[2]), true); Engine.Frame(); break;
			case "move": Input.SetPointer(F(a[1]), F(a[2]), Input.GetMouseButton(0)); Engine.Frame(); break;
			case "release": Input.SetPointer(F(a[1]), F(a[2]), false); Engine.Frame(); break;
			case "click": Run("press " + a[1] + " " + a[2]); Run("release " + a[1] + " " + a[2]); break;
			case "key": Pulse(d => Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), d)); break;
			case "button": Pulse(d => Input.SetButton(a[1], d)); break;
			case "type": Type(line.Trim().Substring(4).Trim()); break;
			case "call": Call(a[1], a[2]); break;
			case "dump": { string s = Dump(a.Length > 1 ? line.Trim().Substring(5) : null); Console.Write(s); return s; }
			default: Debug.LogError("Unknown command: " + line); break;
		}
		return null;
	}

	static void Pulse(Action<bool> set) { set(true); Engine.Frame(); set(false); Engine.Frame(); }

	static void Type(string text)
	{
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (f.isFocused) { f.text = text; return; }
		Debug.LogError("type: no focused InputField");
	}

	// A tap on a button the screen shows: clicks the centre of the shown Button whose onClick (as the scene wires it)
	// runs that method of that object. Whatever covers it, or its not being interactable, stops it as for a user.
	static void Call(string objName, string method)
	{
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			for (int i = 0; i < b.onClick.GetPersistentEventCount(); i++)
			{
				UnityEngine.Object target = b.onClick.GetPersistentTarget(i);
				if (target == null || target.name != objName || b.onClick.GetPersistentMethodName(i) != method) continue;
				var corners = new Vector3[4];
				((RectTransform)b.transform).GetWorldCorners(corners);
				Vector3 p = (corners[0] + corners[2]) / 2f;
				Canvas canvas = b.GetComponentInParent<Canvas>();
				if (canvas.renderMode != RenderMode.ScreenSpaceOverlay) p = (canvas.worldCamera ?? Camera.main).WorldToScreenPoint(p);
				Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
				return;
			}
		Debug.LogError("call: no button shown runs " + objName + " " + method);
	}

	// The stand-in for looking at the screen: the active hierarchy with names, world positions, texts and sprites.
	public static string Dump(string objName)
	{
		var sb = new StringBuilder();
		if (objName != null)
		{
			GameObject go = GameObject.Find(objName);
			if (go != null) Dump(go.transform, 0, sb);
		}
		else
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
				if (go.transform.parent == null) Dump(go.transform, 0, sb);
		return sb.ToString();
	}

	static void Dump(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Vector3 p = t.position;
		sb.Append(new string(' ', depth * 2)).Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled) sb.Append(" text=\"").Append(text.text).Append('"');
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null) sb.Append(" text=\"").Append(mesh.text).Append('"');
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		if (sr != null && sr.enabled && sr.sprite != null) sb.Append(" sprite=").Append(SpriteName(sr.sprite));
		Image img = t.GetComponent<Image>();
		if (img != null && img.enabled && img.sprite != null) sb.Append(" image=").Append(SpriteName(img.sprite));
		sb.Append('\n');
		foreach (Transform c in t) Dump(c, depth + 1, sb);
	}

	static string SpriteName(Sprite s) { return string.IsNullOrEmpty(s.name) && s.texture != null ? s.texture.name : s.name; }
}
