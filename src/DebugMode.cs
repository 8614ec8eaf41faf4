/*
 * Keeps the static IsDebugMode flag true while this component is enabled and false after it is
 * disabled.
 */
using UnityEngine;

public class DebugMode : MonoBehaviour {
    public static bool IsDebugMode = false;
    void OnEnable()
    {
        IsDebugMode = true;
    }

    void OnDisable()
    {
        IsDebugMode = false;
    }
}
