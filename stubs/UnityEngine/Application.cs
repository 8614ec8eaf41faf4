// Plain stand-in for Unity's Application and Screen: platform, URLs and quitting are recorded in Engine.
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static bool isMobilePlatform { get { return Engine.MobilePlatform; } }

		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		// As in Unity's player, the application quits when the frame ends (Engine.Quit).
		public static void Quit() { Engine.QuitRequested = true; }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
	}

	public static class Screen
	{
		static int sWidth = 720, sHeight = 1280;
		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		internal static void Reset() { sWidth = 720; sHeight = 1280; }
	}

}
