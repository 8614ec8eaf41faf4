// Plain stand-in for Unity's GameObject: components, activation, tags, layers, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mKeep;
		internal readonly bool mIsAsset;
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the tag manager is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mIsAsset = Engine.BuildingAsset;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			mComponents.Add(rect ? new RectTransform() : new Transform());
			mComponents[0].mGameObject = this;
			Engine.Register(this);
			foreach (Type t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || mIsAsset) return false;
				for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.mActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			Engine.ActiveChanged(this, was);
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = transform;
			t.mGameObject = this;
			mComponents[0] = t;
			old.CopyLocalTo(t);
			old.MoveChildrenTo(t);
			if (old.parent != null) old.parent.ReplaceChild(old, t);
		}

		internal void Attach(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.ComponentAdded(c);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform)) { ReplaceTransform(new RectTransform()); return transform; }
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) if (type.IsInstanceOfType(c) && !c.mDestroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return mComponents.FindAll(c => type.IsInstanceOfType(c) && !c.mDestroyed).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, typeof(T), includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, Type type, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.GetComponents(type)) list.Add((T)(object)c);
			foreach (Transform child in t) Collect(child, type, includeInactive, list);
		}
		/// <summary>
		/// No activation check is made while walking up, so components on inactive objects are
		/// returned too, while Unity's GetComponentInParent by default returns only components on
		/// active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in mComponents.ToArray())
			{
				if (!(c is MonoBehaviour) || c.mDestroyed) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				m.Invoke(c, ps.Length == 0 ? null : new object[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in Engine.AllObjects())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.AllObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.AllObjects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
