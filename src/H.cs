/*
 * Reads the primary pointer the same way on desktop and mobile: mouse button 0, or the first
 * touch. It also tests whether the pointer is over UI, loads resources by folder and name, and
 * formats seconds as hours:minutes:seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer helpers (mouse, or touch 0 on mobile) and small utilities.
/// </summary>
public class H
{
    public static bool IsPointerDown()
    {
        if (Application.isMobilePlatform) {
            return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
        }
        return Input.GetMouseButtonDown(0);
    }

    public static bool IsPointerUp()
    {
        if (Application.isMobilePlatform) {
            return Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled);
        }
        return Input.GetMouseButtonUp(0);
    }

    public static Vector3 PointerPosition
    {
        get
        {
            // On mobile with no active touches, this falls back to Input.mousePosition.
            if (Application.isMobilePlatform && Input.touchCount > 0) {
                return Input.GetTouch(0).position;
            }
            return Input.mousePosition;
        }
    }

    public static bool IsPointerOverUIObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = PointerPosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        // A hit on any object by any EventSystem raycaster counts. EventSystem.current must exist.
        return results.Count > 0;
    }

    public static Object GetResource(string name, string folder)
    {
        return Resources.Load(folder + "/" + name);
    }

    public static string GetTimeString(int seconds)
    {
        // Hours do not wrap at 24. For example, 3725 seconds gives 01:02:05.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
