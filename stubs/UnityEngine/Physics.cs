// Plain stand-in for Unity's physics: sphere and box colliders, raycasts and sphere casts, rigidbodies
// that spin, fall and get pushed, OnCollisionEnter on first contact and OnMouseUpAsButton on clicks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct LayerMask
	{
		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int v) { LayerMask m; m.mMask = v; return m; }
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < Engine.LayerNames.Length; i++)
				if (!string.IsNullOrEmpty(layerName) && Engine.LayerNames[i] == layerName) return i;
			return -1;
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
			return mask;
		}
	}

	public struct RaycastHit
	{
		internal Collider mCollider;
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider ? mCollider.transform : null; } }
		public Rigidbody rigidbody { get { return mCollider ? mCollider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		internal Collider mCollider;
		public Collider collider { get { return mCollider; } }
		public Rigidbody rigidbody { get { return mCollider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : mCollider.transform; } }
		public GameObject gameObject { get { return transform.gameObject; } }
	}

	// World pose is cached by Refresh() before each query: centre, rotation, half extents and a bounding radius.
	public abstract class Collider : Component
	{
		internal static List<Collider> sAll = new List<Collider>();
		bool mEnabled = true;
		internal Vector3 mPos, mHalf;
		internal Quaternion mRot;
		internal float mReach;

		public Collider() { sAll.Add(this); }
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.GetComponent<Rigidbody>(); if (rb) return rb; }
				return null;
			}
		}
		public Bounds bounds
		{
			get
			{
				Refresh();
				Vector3 x = mRot * new Vector3(mHalf.x, 0, 0), y = mRot * new Vector3(0, mHalf.y, 0), z = mRot * new Vector3(0, 0, mHalf.z);
				return new Bounds(mPos, 2 * new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z)));
			}
		}
		internal abstract void Refresh();
		// The point of the shape nearest to p (p itself when inside).
		internal abstract Vector3 Closest(Vector3 p);
		// Where a sphere of radius r, starting outside and moving along unit d, first touches the shape.
		internal abstract bool Sweep(Vector3 o, Vector3 d, float r, out float t, out Vector3 n);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Refresh()
		{
			Vector3 s = transform.lossyScale;
			mPos = transform.TransformPoint(center);
			mRot = Quaternion.identity;
			mReach = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			mHalf = new Vector3(mReach, mReach, mReach);
		}
		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - mPos;
			float m = d.magnitude;
			return m <= mReach ? p : mPos + d * (mReach / m);
		}
		internal override bool Sweep(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
		{
			Vector3 oc = o - mPos;
			float rr = mReach + r, b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - rr * rr);
			t = disc < 0 ? -1 : -b - Mathf.Sqrt(disc);
			n = (oc + d * t) / rr;
			return t >= 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Refresh()
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			mPos = transform.TransformPoint(center);
			mRot = transform.rotation;
			mHalf = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			mReach = mHalf.magnitude;
		}
		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(mRot) * (p - mPos);
			if (Math.Abs(l.x) <= mHalf.x && Math.Abs(l.y) <= mHalf.y && Math.Abs(l.z) <= mHalf.z) return p;
			return mPos + mRot * Vector3.Min(Vector3.Max(l, -mHalf), mHalf);
		}
		// Slab test against the box grown by r (square corners: plain).
		internal override bool Sweep(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
		{
			Quaternion inv = Quaternion.Inverse(mRot);
			Vector3 lo = inv * (o - mPos), ld = inv * d;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			t = -1; n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float e = mHalf[i] + r;
				if (Math.Abs(ld[i]) < 1e-8f) { if (Math.Abs(lo[i]) > e) return false; continue; }
				float t1 = (-e - lo[i]) / ld[i], t2 = (e - lo[i]) / ld[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
			}
			if (axis < 0 || tmin > tmax || tmin < 0) return false;
			Vector3 nl = Vector3.zero;
			nl[axis] = ld[axis] > 0 ? -1 : 1;
			n = mRot * nl;
			t = tmin;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		internal static List<Rigidbody> sAll = new List<Rigidbody>();
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		// Forces gathered since the last step: per-second changes (Force, Acceleration) and instant ones.
		Vector3 mAccel, mDeltaV, mAngAccel, mDeltaW;

		public Rigidbody() { sAll.Add(this); }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Add(force, mode, mass, ref mAccel, ref mDeltaV); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			Add(Vector3.Cross(position - transform.position, force), mode, Inertia(), ref mAngAccel, ref mDeltaW);
		}
		void Add(Vector3 v, ForceMode mode, float m, ref Vector3 perSecond, ref Vector3 instant)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force) perSecond += v / m;
			else if (mode == ForceMode.Acceleration) perSecond += v;
			else if (mode == ForceMode.Impulse) instant += v / m;
			else instant += v;
		}
		// Plain moment of inertia from the body's own collider: solid sphere, or box about z.
		float Inertia()
		{
			Collider c = GetComponent<Collider>();
			float k = 0;
			if (c) { c.Refresh(); k = c is SphereCollider ? 0.4f * c.mReach * c.mReach : (c.mHalf.x * c.mHalf.x + c.mHalf.y * c.mHalf.y) / 3f; }
			return mass * (k > 0 ? k : 1);
		}

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				if (useGravity) mAccel += Physics.gravity;
				velocity = (velocity + mAccel * dt + mDeltaV) / (1 + drag * dt);
				angularVelocity = (angularVelocity + mAngAccel * dt + mDeltaW) / (1 + angularDrag * dt);
				for (int i = 0; i < 3; i++)
				{
					if (((int)constraints & (2 << i)) != 0) { Vector3 v = velocity; v[i] = 0; velocity = v; }
					if (((int)constraints & (16 << i)) != 0) { Vector3 w = angularVelocity; w[i] = 0; angularVelocity = w; }
				}
				if (velocity.sqrMagnitude > 0) transform.position = transform.position + velocity * dt;
				float speed = angularVelocity.magnitude;
				if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
			}
			mAccel = mDeltaV = mAngAccel = mDeltaW = Vector3.zero;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();
		static GameObject sMouseDownObject;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live(layerMask))
			{
				RaycastHit h;
				if (Cast(c, origin, direction.normalized, 0, maxDistance, out h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live(layerMask))
			{
				RaycastHit h;
				if (Cast(c, origin, direction.normalized, radius, maxDistance, out h)) hits.Add(h);
			}
			// Hits come back sorted by distance, nearest first, while Unity leaves the order of
			// SphereCastAll results undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// Like Unity: a ray ignores colliders it starts inside; a sphere already overlapping one hits it at distance 0.
		static bool Cast(Collider c, Vector3 o, Vector3 d, float r, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit { mCollider = c };
			if ((c.Closest(o) - o).sqrMagnitude <= r * r)
			{
				hit.normal = -d;
				return r > 0;
			}
			float t;
			Vector3 n;
			if (!c.Sweep(o, d, r, out t, out n) || t > maxDistance) return false;
			hit.point = o + d * t - n * r;
			hit.normal = n;
			hit.distance = t;
			return true;
		}

		static List<Collider> Live(int layerMask)
		{
			Collider.sAll.RemoveAll(c => !c);
			var list = new List<Collider>();
			foreach (Collider c in Collider.sAll)
				if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) { c.Refresh(); list.Add(c); }
			return list;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if ((a.mPos - b.mPos).magnitude > a.mReach + b.mReach) return false;
			SphereCollider s = a as SphereCollider ?? b as SphereCollider;
			// Two boxes are tested by their world-aligned bounds, so rotated boxes can count as
			// touching when they are only near each other, unlike Unity, which tests the exact
			// oriented shapes.
			if (s == null) return a.bounds.Intersects(b.bounds);
			Collider other = ReferenceEquals(s, a) ? b : a;
			return (other.Closest(s.mPos) - s.mPos).sqrMagnitude <= s.mReach * s.mReach;
		}

		internal static void Simulate(float dt)
		{
			Rigidbody.sAll.RemoveAll(b => !b);
			foreach (Rigidbody b in Rigidbody.sAll.ToArray())
				if (b && b.gameObject.activeInHierarchy) b.Step(dt);

			List<Collider> live = Live(-1);
			List<Rigidbody> bodies = live.ConvertAll(c => c.attachedRigidbody);
			var touching = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					// Only the contact is detected: overlapping bodies are not pushed apart or
					// bounced. Unity resolves the overlap and also sends no collision between a
					// kinematic body and a collider with no rigidbody, which this loop does.
					if (bodies[i] == bodies[j] || !Overlap(live[i], live[j])) continue;
					var pair = (live[i], live[j]);
					touching.Add(pair);
					if (!sTouching.Contains(pair)) entered.Add(pair);
				}
			sTouching = touching;
			foreach (var p in entered) { SendCollision(p.Item1, p.Item2); SendCollision(p.Item2, p.Item1); }
		}

		// Unity sends the message to the collider's object and to its rigidbody's object.
		static void SendCollision(Collider self, Collider other)
		{
			var collision = new Collision { mCollider = other };
			Rigidbody rb = self.attachedRigidbody;
			self.gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
			if (rb && rb.gameObject != self.gameObject) rb.gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
		}

		internal static void ProcessMouse()
		{
			if (Input.GetMouseButtonDown(0)) sMouseDownObject = MouseTarget();
			if (Input.GetMouseButtonUp(0))
			{
				GameObject up = MouseTarget();
				if (up && up == sMouseDownObject) up.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				sMouseDownObject = null;
			}
		}
		static GameObject MouseTarget()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			// All layers are tested, so objects on the Ignore Raycast layer can still get
			// OnMouseUpAsButton, while Unity sends no mouse events to objects on that layer.
			if (cam && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, -1)) return hit.collider.gameObject;
			return null;
		}

		internal static void Reset()
		{
			Collider.sAll.Clear();
			Rigidbody.sAll.Clear();
			sTouching.Clear();
			sMouseDownObject = null;
			gravity = new Vector3(0, -9.81f, 0);
		}
	}
}
