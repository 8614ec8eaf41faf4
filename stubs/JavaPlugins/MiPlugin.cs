// Plain stand-in for the Java billing plugin com.dorriza.plugin.mi.MiPlugin: nothing is charged; Pay answers unpaid unless a test sets PayAnswersPaid.
using UnityEngine;
using com.unity3d.player;

namespace com.dorriza.plugin.mi
{
	public static class MiPlugin
	{
		// Set only by tests: Pay then answers paid.
		public static bool PayAnswersPaid = false;

		public static void Login() { Debug.Log("MiPlugin.Login"); }

		// payType is "bhNN|<item ref name>"; the answer "succ|<ref>" or "fail|<ref>" goes to callBackObj.callBackMsg.
		public static void Pay(string payType, int price, string productName, string productDesc, string callBackObj, string callBackMsg)
		{
			Debug.Log("MiPlugin.Pay(" + payType + ", " + price + ")");
			UnityPlayer.UnitySendMessage(callBackObj, callBackMsg, (PayAnswersPaid ? "succ|" : "fail|") + payType.Substring(payType.IndexOf('|') + 1));
		}

		public static void ShowQuitDialog() { Debug.Log("MiPlugin.ShowQuitDialog"); }
	}
}
