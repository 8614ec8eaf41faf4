// Plain stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): a list of listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		protected List<Delegate> mCalls = new List<Delegate>();
		protected void Add(Delegate d) { mCalls.Add(d); }
		protected void Remove(Delegate d) { mCalls.Remove(d); }
		protected Delegate[] Calls() { return mCalls.ToArray(); }
		// The scene builders stand in for scene files, so their listeners count as the persistent (inspector) ones.
		public int GetPersistentEventCount() { return mCalls.Count; }
		public Object GetPersistentTarget(int index) { return mCalls[index].Target as Object; }
		public string GetPersistentMethodName(int index) { return mCalls[index].Method.Name; }

	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
	}
}
