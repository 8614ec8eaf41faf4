// Plain stand-in for Unity's Transform and RectTransform: parent/child TRS, world and local poses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;
		Transform mParent;
		readonly List<Transform> mChildren = new List<Transform>();

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		/// <summary>
		/// A root object always gives 0 here, where Unity gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return mParent == null ? 0 : mParent.mChildren.IndexOf(this); }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.mChildren) if (c.name == part && !c.mDestroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActiveChanged(gameObject, was);
		}

		internal void CopyLocalTo(Transform t) { t.mLocalPosition = mLocalPosition; t.mLocalRotation = mLocalRotation; t.mLocalScale = mLocalScale; CopyRect(t); }
		internal virtual void CopyRect(Transform t) { }
		internal void MoveChildrenTo(Transform t) { foreach (Transform c in mChildren) { c.mParent = t; t.mChildren.Add(c); } mChildren.Clear(); }
		internal void ReplaceChild(Transform old, Transform t) { mChildren[mChildren.IndexOf(old)] = t; t.mParent = this; old.mParent = null; }
		internal void DetachFromParent() { if (mParent != null) mParent.mChildren.Remove(this); mParent = null; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		/// <summary>
		/// Uses the world rotation and lossy scale, so a child rotated under a non-uniformly scaled
		/// parent is never skewed, where Unity applies each parent's full matrix.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(float x, float y, float z) { mLocalRotation = mLocalRotation * Quaternion.Euler(x, y, z); }
		public void Translate(Vector3 t) { position += TransformDirection(t); }
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal override void CopyRect(Transform t)
		{
			var r = t as RectTransform;
			if (r == null) return;
			r.sizeDelta = sizeDelta; r.pivot = pivot;
		}
		/// <summary>
		/// Anchors are not modelled, so the rect size is sizeDelta and anchoredPosition is
		/// localPosition, which matches Unity only when both anchors meet at one point at the
		/// parent's pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}
	}
}
