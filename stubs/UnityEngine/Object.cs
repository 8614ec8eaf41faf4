// Plain stand-in for Unity's object model (UnityEngine.Object): destroyed objects compare equal to null,
// Instantiate deep-clones a GameObject hierarchy and remaps the references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		internal bool mDestroyed;
		string mName = "";
		public HideFlags hideFlags;

		public virtual string name { get { return mName; } set { mName = value; } }
		/// <summary>
		/// The ID is the runtime hash code, which two live objects can share, unlike Unity, whose
		/// instance IDs are unique among loaded objects.
		/// </summary>
		public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Only the short type name is shown here, as "name (GameObject)", while Unity writes the
		/// full name, as "name (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.mKeep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.mComponents)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) list.Add(c);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component gets a memberwise copy, so its
			// reference fields stay shared with the original, unlike Unity, which gives the clone
			// its own copies of serialized lists and classes.
			if (src == null) return (Object)original.MemberwiseClone();
			var map = new Dictionary<Object, Object>();
			GameObject copy;
			using (Engine.DeferActivation())
			{
				copy = CloneTree(src, map);
				foreach (Object o in map.Values) if (o is Component) RemapFields(o, map);
				copy.name = src.name + "(Clone)";
			}
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.mActiveSelf = src.mActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			foreach (Component c in src.mComponents)
			{
				Component nc;
				if (c is Transform)
				{
					if (c.GetType() != go.transform.GetType()) go.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType()));
					nc = go.transform;
					((Transform)c).CopyLocalTo((Transform)nc);
				}
				else
				{
					nc = (Component)Activator.CreateInstance(c.GetType(), true);
					CopySerialized(c, nc);
					go.Attach(nc);
				}
				map[c] = nc;
			}
			foreach (Transform child in src.transform)
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static void CopySerialized(Component from, Component to)
		{
			if (from is Behaviour b) ((Behaviour)to).mEnabled = b.mEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
					if (engine || IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from)));
				}
		}

		// Serialized values are copied, not shared: arrays, lists, dictionaries, [Serializable] plain classes and the
		// engine's own plain state (events, animation states).
		static bool IsPlainSerializable(object v)
		{
			if (v == null || v is Object || v is string || v is Delegate || !v.GetType().IsClass) return false;
			return v.GetType().IsDefined(typeof(SerializableAttribute), false) || v.GetType().Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object v)
		{
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i)), i);
				return na;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) nl.Add(CopyValue(e));
				return nl;
			}
			if (v is IDictionary && v.GetType().IsGenericType) return Activator.CreateInstance(v.GetType(), v);
			if (!IsPlainSerializable(v) || v is ICollection) return v;
			object copy = Activator.CreateInstance(v.GetType(), true);
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(v)));
			return copy;
		}

		static void RemapFields(object obj, Dictionary<Object, Object> map)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string) && !f.IsInitOnly) f.SetValue(obj, Remap(f.GetValue(obj), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object uo) return map.TryGetValue(uo, out Object n) ? n : v;
			// A listener on an object of the clone calls the clone, as Unity remaps persistent listeners.
			if (v is Delegate d && d.Target is Object dt && map.TryGetValue(dt, out Object nt)) return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
			if (v is IList list && !(v is string))
			{
				if (!list.IsReadOnly || v is Array)
					for (int i = 0; i < list.Count; i++) list[i] = Remap(list[i], map);
			}
			else if (IsPlainSerializable(v) && !(v is ICollection)) RemapFields(v, map);
			return v;
		}
	}
}
