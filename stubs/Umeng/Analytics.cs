// Plain stand-in for the Umeng analytics SDK's Analytics class: records and logs each call, sends nothing.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static bool Started, LogEnabled, Paused, Killed;

		public static void Start() { Started = true; Debug.Log("Umeng.Analytics.Start"); }
		public static void SetLogEnabled(bool value) { LogEnabled = value; Debug.Log("Umeng.Analytics.SetLogEnabled(" + value + ")"); }
		public static void onPause() { Paused = true; Debug.Log("Umeng.Analytics.onPause"); }
		public static void onResume() { Paused = false; Debug.Log("Umeng.Analytics.onResume"); }
		public static void onKillProcess() { Killed = true; Debug.Log("Umeng.Analytics.onKillProcess"); }
	}
}
