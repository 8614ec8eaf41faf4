using System;
using System.IO;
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
		Player.Setup(Root);
		Engine.PrefsFolder = PrefsDir;
		UnityEngine.Random.InitState(1);
	}

	protected static void Run(params string[] commands) { foreach (string c in commands) Player.Run(c); }

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(PrefsDir)) Directory.Delete(PrefsDir, true);
	}
}
