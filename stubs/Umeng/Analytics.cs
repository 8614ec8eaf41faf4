// Plain stand-in for the Umeng analytics SDK's Analytics class: logs each call (and records the start), sends nothing.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static bool Started, LogEnabled;

		public static void Start() { Started = true; Debug.Log("Umeng.Analytics.Start"); }
		public static void SetLogEnabled(bool value) { LogEnabled = value; Debug.Log("Umeng.Analytics.SetLogEnabled(" + value + ")"); }
		public static void onPause() { Debug.Log("Umeng.Analytics.onPause"); }
		public static void onResume() { Debug.Log("Umeng.Analytics.onResume"); }
		public static void onKillProcess() { Debug.Log("Umeng.Analytics.onKillProcess"); }
	}
}
