// Plain stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal float mWakeTime;
		internal int mResumeFrame;
		internal AsyncOperation mOp;
		internal Coroutine mWaitFor;
		internal bool mDone;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mStack.Push(routine); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mOnEnableCalled;
		internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> mInvokes = new List<KeyValuePair<string, float>>();

		/// <summary>
		/// Starts even on an inactive GameObject, whereas Unity refuses to start a coroutine there
		/// and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			mCoroutines.Add(co);
			Engine.Advance(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.mDone = true; mCoroutines.Remove(routine); } }
		public void StopAllCoroutines() { foreach (Coroutine c in mCoroutines) c.mDone = true; mCoroutines.Clear(); }

		public void Invoke(string methodName, float time) { mInvokes.Add(new KeyValuePair<string, float>(methodName, Time.time + Mathf.Max(0f, time))); }
		public void CancelInvoke() { mInvokes.Clear(); }
		public void CancelInvoke(string methodName) { mInvokes.RemoveAll(p => p.Key == methodName); }
	}
}
