// Stand-in for Unity's player loop: the frame loop, scene registry and settings that the host (the console
// player) and the tests drive. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		public static readonly string[] LayerNames = new string[32];
		public static string ResourcesFolder = "Assets/Resources";
		public static string PrefsFolder = ".";
		public static bool MobilePlatform;
		public static bool QuitRequested;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Log = new List<string>();

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> sPendingStart = new List<MonoBehaviour>();
		static readonly List<Component> sPendingAwake = new List<Component>();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static int sDefer;
		static bool sQuit;
		static string sPendingScene;
		static AsyncOperation sPendingOp;
		internal static bool BuildingAsset;
		internal static Scene sActiveScene;

		static Engine() { LayerNames[0] = "Default"; LayerNames[2] = "Ignore Raycast"; LayerNames[5] = "UI"; }

		public static void RegisterScene(string name, Action build) { sScenes[name] = build; }

		// Destroys everything, kept objects too, and clears time, input, prefs cache and resources cache (tests).
		public static void Reset()
		{
			DestroyRoots(false);
			sObjects.Clear(); sDestroys.Clear(); sPendingStart.Clear(); sPendingAwake.Clear();
			sPendingScene = null; sPendingOp = null; sActiveScene = default(Scene);
			QuitRequested = sQuit = false; MobilePlatform = false; OpenedUrls.Clear(); Log.Clear();
			Time.Reset(); Input.Reset(); Screen.Reset(); PlayerPrefs.Unload(); Resources.Reset(); Physics.Reset(); SceneManager.Reset();
			Random.InitState(0);
		}

		public static void LoadFirstScene(string name) { sPendingScene = name; LoadPendingScene(); }

		public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
		public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

		/// <summary>
		/// No FixedUpdate is sent, and physics runs once per frame with the frame's delta, after
		/// the coroutines. Unity instead steps physics at a fixed timestep before Update. OnGUI
		/// also gets one call per frame here, while Unity may call it several times per frame for
		/// its GUI events.
		/// </summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			// Load progress here rises by a fixed 0.3 per frame, and the scene switches once
			// progress reaches 0.9. An asynchronous load therefore goes 0.3, 0.6, 0.9 and loads on
			// its third frame, whereas Unity's progress follows the real load.
			if (sPendingOp != null) { sPendingOp.progress = Mathf.Min(0.9f, sPendingOp.progress + 0.3f); if (sPendingOp.progress >= 0.9f) sPendingScene = sPendingOp.mScene; }
			LoadPendingScene();
			Physics.ProcessMouse();
			RunStarts();
			Broadcast("Update");
			RunStarts();
			RunCoroutinesAndInvokes();
			Physics.Simulate(Time.deltaTime);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunDestroys();
			if (QuitRequested) Quit();
		}

		// Quitting, as Unity's player does: OnApplicationQuit to every object, then every object is disabled and
		// destroyed, then the prefs are saved. Application.Quit ends its frame here; the player's end of input calls it.
		public static void Quit()
		{
			if (sQuit) return;
			sQuit = QuitRequested = true;
			foreach (GameObject go in AllObjects()) go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
			DestroyRoots(false);
			PlayerPrefs.Save();
		}

		static void DestroyRoots(bool spareKept)
		{
			foreach (GameObject go in sObjects.ToArray())
				if (go.transform.parent == null && !go.mDestroyed && !(spareKept && go.mKeep)) DestroyNow(go);
		}

		static void LoadPendingScene()
		{
			if (sPendingScene == null) return;
			string name = sPendingScene;
			AsyncOperation op = sPendingOp;
			sPendingScene = null; sPendingOp = null;
			Scene old = sActiveScene;
			DestroyRoots(true);
			sActiveScene = new Scene(name);
			using (DeferActivation()) sScenes[name]();
			if (op != null) { op.progress = 1f; op.isDone = true; }
			SceneManager.RaiseSceneChanged(old, sActiveScene);
		}

		internal static void RequestScene(string name, AsyncOperation op)
		{
			if (!sScenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
				return;
			}
			if (op != null) { op.mScene = name; sPendingOp = op; }
			else sPendingScene = name;
		}

		internal static void Register(GameObject go) { if (!go.mIsAsset) sObjects.Add(go); }
		internal static List<GameObject> AllObjects() { return sObjects.FindAll(g => !g.mDestroyed); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (sMethods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
			sMethods[key] = m;
			return m;
		}

		static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return;
			object r;
			try { r = m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			// Any message whose method returns an IEnumerator is started as a coroutine here,
			// Awake and Update included. Unity does this for Start and some event messages, but
			// not for Awake or Update.
			if (r is IEnumerator routine) mb.StartCoroutine(routine);
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour mb && !mb.mDestroyed && mb.mEnabled && mb.mStarted && go.activeInHierarchy) Call(mb, message);
			}
		}

		static void RunStarts()
		{
			while (sPendingStart.Count > 0)
			{
				MonoBehaviour[] list = sPendingStart.ToArray();
				sPendingStart.Clear();
				foreach (MonoBehaviour mb in list)
					if (!mb.mStarted && mb && mb.mEnabled && mb.gameObject.activeInHierarchy) { mb.mStarted = true; Call(mb, "Start"); }
			}
		}

		// --- activation ---
		internal sealed class Deferral : IDisposable
		{
			public void Dispose()
			{
				if (--sDefer > 0) return;
				Component[] list = sPendingAwake.ToArray();
				sPendingAwake.Clear();
				foreach (Component c in list) if (c && c.gameObject.activeInHierarchy) Activate(c);
			}
		}
		internal static IDisposable DeferActivation() { sDefer++; return new Deferral(); }

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.mIsAsset) return;
			if (sDefer > 0) sPendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Activate(c);
		}

		static void Activate(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			if (!mb.mAwoken) { mb.mAwoken = true; Call(mb, "Awake"); }
			if (mb.mEnabled && !mb.mOnEnableCalled && mb && mb.gameObject.activeInHierarchy)
			{
				mb.mOnEnableCalled = true;
				Call(mb, "OnEnable");
				if (!mb.mStarted) sPendingStart.Add(mb);
			}
		}

		static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.mOnEnableCalled) { mb.mOnEnableCalled = false; Call(mb, "OnDisable"); }
			if (stopCoroutines) mb.StopAllCoroutines();
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now)
			{
				if (sDefer > 0) { foreach (Component c in go.GetComponentsInChildren<Component>()) sPendingAwake.Add(c); return; }
				ActivateTree(go.transform);
			}
			else DeactivateTree(go.transform, true);
		}

		static void ActivateTree(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.mComponents.ToArray()) if (c && t.gameObject.activeInHierarchy) Activate(c);
			foreach (Transform child in t) ActivateTree(child);
		}

		static void DeactivateTree(Transform t, bool top)
		{
			if (!top && !t.gameObject.mActiveSelf) return;
			foreach (Component c in t.gameObject.mComponents.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb, true);
			foreach (Transform child in t) DeactivateTree(child, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			var mb = b as MonoBehaviour;
			if (mb == null || !mb.mAwoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.mEnabled) Activate(mb);
			else Deactivate(mb, false);
		}

		// --- destruction ---
		internal static void ScheduleDestroy(Object obj, float t) { sDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		static void RunDestroys()
		{
			foreach (var p in sDestroys.ToArray())
				if (p.Value <= Time.time + 1e-5f) { sDestroys.Remove(p); if (p.Key) DestroyNow(p.Key); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				DestroyTree(go.transform, active);
				go.transform.DetachFromParent();
			}
			else if (obj is Component c)
			{
				if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component of '" + c.name + "'.");
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.mComponents.Remove(c);
			}
			else obj.mDestroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.mDestroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (active) Deactivate(mb, true);
				mb.StopAllCoroutines();
				mb.mInvokes.Clear();
				if (mb.mAwoken) Call(mb, "OnDestroy");
			}
			c.mDestroyed = true;
		}

		static void DestroyTree(Transform t, bool active)
		{
			GameObject go = t.gameObject;
			if (go.mDestroyed) return;
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c, active);
			foreach (Transform child in t) DestroyTree(child, active && child.gameObject.mActiveSelf);
			go.mDestroyed = true;
			sObjects.Remove(go);
		}

		// --- coroutines and Invoke ---
		static void RunCoroutinesAndInvokes()
		{
			foreach (GameObject go in sObjects.ToArray())
				foreach (Component c in go.mComponents.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.mDestroyed) continue;
					foreach (Coroutine co in mb.mCoroutines.ToArray())
					{
						if (co.mDone || co.mResumeFrame > Time.frameCount) continue;
						if (co.mWaitFor != null && !co.mWaitFor.mDone) continue;
						if (co.mOp != null && !co.mOp.isDone) continue;
						if (Time.time + 1e-5f < co.mWakeTime) continue;
						Advance(co);
					}
					foreach (var p in mb.mInvokes.ToArray())
						if (p.Value <= Time.time + 1e-5f && mb.mInvokes.Remove(p)) Call(mb, p.Key);
				}
		}

		internal static void Advance(Coroutine co)
		{
			co.mWaitFor = null; co.mOp = null; co.mWakeTime = 0f;
			while (!co.mDone)
			{
				IEnumerator top = co.mStack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (!more)
				{
					co.mStack.Pop();
					if (co.mStack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.mResumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds ws) co.mWakeTime = Time.time + ws.mSeconds;
				else if (y is Coroutine other) co.mWaitFor = other;
				else if (y is AsyncOperation op) co.mOp = op;
				else if (y is IEnumerator nested) { co.mStack.Push(nested); continue; }
				return;
			}
		}

		static void Finish(Coroutine co) { co.mDone = true; co.mOwner.mCoroutines.Remove(co); }
	}
}
