using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh engine with the player's layers, prefabs and scenes, and its own PlayerPrefs folder.
public abstract class GameTest : IDisposable
{
	protected readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "bubble-tests-" + Guid.NewGuid().ToString("N"));

	public static readonly string Root = FindRoot();
	static string FindRoot()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "BubbleShooter.sln"))) d = Path.GetDirectoryName(d);
		return d;
	}

	protected GameTest()
	{
		FreshProcess();
		Player.Setup(Root);
		Engine.PrefsFolder = PrefsDir;
		UnityEngine.Random.InitState(1);
	}

	// A new run of the player: the game's and the Java stand-ins' static state back to its initial values.
	static readonly Dictionary<FieldInfo, object> sInitialStatics = Snapshot();

	static Dictionary<FieldInfo, object> Snapshot()
	{
		var types = new List<Type>(typeof(GlobalData).Assembly.GetTypes());
		types.AddRange(Array.FindAll(typeof(Engine).Assembly.GetTypes(), t => t.Namespace != null && t.Namespace.StartsWith("com.")));
		var map = new Dictionary<FieldInfo, object>();
		foreach (Type t in types)
		{
			if (t.IsGenericTypeDefinition) continue;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) map[f] = Copy(f.GetValue(null));
		}
		return map;
	}

	static object Copy(object v)
	{
		if (v is Array a) return a.Clone();
		if (v is ICollection && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	static void FreshProcess() { foreach (var p in sInitialStatics) p.Key.SetValue(null, Copy(p.Value)); }

	// Quits (saving as the game does on destroy) and starts the player again on the same saves.
	protected void Restart(string scene = "Start")
	{
		Engine.Reset();
		FreshProcess();
		Player.Setup(Root);
		Engine.PrefsFolder = PrefsDir;
		Player.Start(scene);
	}

	protected static void Run(params string[] commands) { foreach (string c in commands) Player.Run(c); }

	// The daily reward last taken daysAgo, with the saved streak number (one past the claimed day); taken today, its
	// dialog does not cover the start page.
	protected static void AwardTaken(int daysAgo = 0, int number = 1)
	{
		DateTime d = DateTime.Now.AddDays(-daysAgo);
		PlayerPrefs.SetInt("LastAward_Year", d.Year); PlayerPrefs.SetInt("LastAward_Month", d.Month); PlayerPrefs.SetInt("LastAward_Day", d.Day);
		PlayerPrefs.SetInt("LastAwardDayNumber", number);
	}

	// The Strings table's English text: the stand-in's system language is English.
	protected static string English(string refName) { return StaticData.StaticDataMgr.mInstance.mStringsDataMap.Values.First(d => d.mRefName == refName).mStrings[1]; }

	// A tap at a screen point (an overlay canvas's world position is one).
	protected static void Tap(Vector3 p) { Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y)); }
	protected static Transform Icon(int level) { return GameObject.Find("MenuMgr/Level/LevelIconRoot/Route_" + ((level - 1) / 10 + 1) + "/Level_" + ((level - 1) % 10 + 1)).transform; }
	protected static void ClickLevel(int level)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Icon(level).position);
		Assert.InRange(p.y, 0, Screen.height);
		Tap(p);
	}
	// From the start page to the level page, tapping away the guide shown there with no stars.
	protected static void OpenLevelPage()
	{
		Run("call Start OnStartBtn", "wait 3");
		if (GameObject.Find("GuideMgr/GuideCanvas") != null) Run("click 650 640");
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(PrefsDir)) Directory.Delete(PrefsDir, true);
	}
}
