// Plain stand-in for Unity's Camera: an orthographic camera looking along +z; conversions between world,
// viewport and screen; draws nothing.
namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				// Takes a disabled camera too, whereas Unity's Camera.main gives only the first
				// enabled camera tagged MainCamera.
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.tag == "MainCamera") return c;
				return null;
			}
		}
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return transform.rotation * new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z) + p;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
		}
	}
}
