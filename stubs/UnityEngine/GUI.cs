// Plain stand-in for Unity's immediate-mode GUI: draws nothing; a button reports the pointer released inside it.
namespace UnityEngine
{
	public static class GUI
	{
		// GUI space has its origin top-left with y down; the pointer is in screen space (origin bottom-left).
		public static bool Button(Rect position, string text)
		{
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector3 p = Input.mousePosition;
			return position.Contains(new Vector2(p.x, Screen.height - p.y));
		}
	}
}
