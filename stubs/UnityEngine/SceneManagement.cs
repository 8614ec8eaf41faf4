// Plain stand-in for Unity's scene management: scenes are builders the host registers by name (see Engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string mName;
		internal Scene(string name) { mName = name; }
		public string name { get { return mName; } }
		// The active scene's roots: what is not kept across loads.
		public GameObject[] GetRootGameObjects() { return Engine.AllObjects().FindAll(g => g.transform.parent == null && !g.mKeep).ToArray(); }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, Scene> activeSceneChanged;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return Engine.sActiveScene; }
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Engine.RequestScene(sceneName, op);
			return op;
		}

		internal static void Reset() { activeSceneChanged = null; sceneLoaded = null; }

		internal static void RaiseSceneChanged(Scene from, Scene to)
		{
			if (activeSceneChanged != null) activeSceneChanged(from, to);
			// The mode passed is always Single, since no load here is additive.
			if (sceneLoaded != null) sceneLoaded(to, LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string mScene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}
