// Plain stand-in for Unity's EventSystem: enough to tell whether the pointer is over a raycast target of the UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		// Overlay canvases: a Graphic's world corners are screen pixels; other canvases go through their camera.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var corners = new Vector3[4];
			foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
			{
				var rt = g.transform as RectTransform;
				Canvas canvas = g.GetComponentInParent<Canvas>();
				if (!g.raycastTarget || rt == null || canvas == null) continue;
				rt.GetWorldCorners(corners);
				if (canvas.renderMode != RenderMode.ScreenSpaceOverlay)
				{
					Camera cam = canvas.worldCamera ?? Camera.main;
					corners[0] = cam.WorldToScreenPoint(corners[0]);
					corners[2] = cam.WorldToScreenPoint(corners[2]);
				}
				Vector2 p = eventData.position;
				if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
					raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
			}
		}
	}
}
