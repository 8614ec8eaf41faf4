// Plain stand-in for Unity's Application and Screen: platform, URLs and quitting are recorded in Engine.
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static bool isMobilePlatform { get { return Engine.MobilePlatform; } }
		public static RuntimePlatform platform { get { return Engine.MobilePlatform ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; } }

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
		public static void SetResolution(int width, int height, bool fullscreen) { sWidth = width; sHeight = height; }
		internal static void Reset() { sWidth = 720; sHeight = 1280; }
	}

}
