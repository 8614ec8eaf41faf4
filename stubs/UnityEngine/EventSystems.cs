// Plain stand-in for Unity's EventSystem: the raycast targets of the UI under the pointer, topmost first, and the
// pointer click that its input module delivers to a Button or an InputField.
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
		GameObject mPressed;

		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }

		// The input module: a press and a release over the same element click the Button it belongs to (when that
		// Button is interactable) or focus the InputField. The element is the first one up from the topmost target.
		void Update()
		{
			if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
			var hits = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
			UI.Selectable target = null;
			for (Transform t = hits.Count > 0 ? hits[0].gameObject.transform : null; t != null && target == null; t = t.parent)
				foreach (UI.Selectable s in t.GetComponents<UI.Selectable>())
					if ((s is UI.Button || s is UI.InputField) && s.isActiveAndEnabled) target = s;
			if (Input.GetMouseButtonDown(0)) { mPressed = target ? target.gameObject : null; return; }
			if (target && target.gameObject == mPressed && target.interactable)
			{
				if (target is UI.Button b) b.onClick.Invoke();
				else ((UI.InputField)target).ActivateInputField();
			}
			mPressed = null;
		}

		// Overlay canvases: a Graphic's world corners are screen pixels; other canvases go through their camera.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var corners = new Vector3[4];
			var hits = new List<KeyValuePair<string, RaycastResult>>();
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
					hits.Add(new KeyValuePair<string, RaycastResult>(DrawOrder(g.transform, canvas), new RaycastResult { gameObject = g.gameObject }));
			}
			hits.Sort((a, b) => string.CompareOrdinal(b.Key, a.Key));
			foreach (var hit in hits) raycastResults.Add(hit.Value);
		}

		// Overlay canvases are drawn over camera ones, then by sorting order, then in hierarchy order.
		static string DrawOrder(Transform t, Canvas canvas)
		{
			string path = "";
			for (; t.parent != null; t = t.parent) path = t.GetSiblingIndex().ToString("D4") + "/" + path;
			path = Engine.AllObjects().IndexOf(t.gameObject).ToString("D6") + "/" + path;
			return (canvas.renderMode == RenderMode.ScreenSpaceOverlay ? "1" : "0") + (canvas.sortingOrder + 50000).ToString("D6") + path;
		}
	}
}
