// Plain stand-in for the Java billing plugin com.dorriza.plugin.vivo.VivoPlugin: nothing is charged; Pay answers unpaid unless a test sets PayAnswersPaid.
using UnityEngine;
using com.unity3d.player;

namespace com.dorriza.plugin.vivo
{
	public static class VivoPlugin
	{
		// Set only by tests: Pay then answers paid.
		public static bool PayAnswersPaid = false;

		// payType is the item ref name; the answer "succ|<ref>" or "fail|<ref>" goes to callBackObj.callBackMsg.
		public static void Pay(string payType, int price, string productName, string productDesc, string callBackObj, string callBackMsg)
		{
			Debug.Log("VivoPlugin.Pay(" + payType + ", " + price + ")");
			UnityPlayer.UnitySendMessage(callBackObj, callBackMsg, (PayAnswersPaid ? "succ|" : "fail|") + payType);
		}

		public static void ShowQuitDialog() { Debug.Log("VivoPlugin.ShowQuitDialog"); }
	}
}
