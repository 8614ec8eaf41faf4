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
		public bool CompareTag(string t) { return mGameObject.tag == t; }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGameObject.BroadcastMessage(methodName, value, options); }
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
	public class CustomYieldInstruction : YieldInstruction, IEnumerator
	{
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSecondsRealtime(float seconds) { mSeconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return mPredicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal float mWakeTime;
		internal int mResumeFrame;
		internal AsyncOperation mOp;
		internal bool mRealtime;
		internal Coroutine mWaitFor;
		internal bool mDone;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mStack.Push(routine); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mOnEnableCalled;
		internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> mInvokes = new List<KeyValuePair<string, float>>();

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			mCoroutines.Add(co);
			Engine.Advance(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.mDone = true; mCoroutines.Remove(routine); } }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in mCoroutines.ToArray()) if (c.mStack.Contains(routine)) StopCoroutine(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in mCoroutines) c.mDone = true; mCoroutines.Clear(); }

		public void Invoke(string methodName, float time) { mInvokes.Add(new KeyValuePair<string, float>(methodName, Time.time + Mathf.Max(0f, time))); }
		public void CancelInvoke() { mInvokes.Clear(); }
		public void CancelInvoke(string methodName) { mInvokes.RemoveAll(p => p.Key == methodName); }
		public bool IsInvoking(string methodName) { return mInvokes.Exists(p => p.Key == methodName); }
		public bool IsInvoking() { return mInvokes.Count > 0; }
	}
}
