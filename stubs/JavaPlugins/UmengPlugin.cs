// Plain stand-in for the Java analytics plugin com.garravan.umengplugin.UmengPlugin: logs each call, sends nothing.
using UnityEngine;

namespace com.garravan.umengplugin
{
	public static class UmengPlugin
	{
		static void Record(string call) { Debug.Log("UmengPlugin." + call); }

		public static void SetPlayerLevel(int level) { Record("SetPlayerLevel(" + level + ")"); }
		public static void StartLevel(string level) { Record("StartLevel(" + level + ")"); }
		public static void FinishLevel(string level) { Record("FinishLevel(" + level + ")"); }
		public static void FailedLevel(string level) { Record("FailedLevel(" + level + ")"); }
		public static void Pay(double money, double coin, int source) { Record("Pay(" + money + "," + coin + "," + source + ")"); }
		public static void Pay(double money, string item, int number, double price, int source) { Record("Pay(" + money + "," + item + "," + number + "," + price + "," + source + ")"); }
		public static void Buy(string item, int number, double price) { Record("Buy(" + item + "," + number + "," + price + ")"); }
		public static void Use(string item, int number, double price) { Record("Use(" + item + "," + number + "," + price + ")"); }
		public static void Bonus(string item, int num, double price, int trigger) { Record("Bonus(" + item + "," + num + "," + price + "," + trigger + ")"); }
		public static void OnProfileSignIn(string sourceName, string userID) { Record("OnProfileSignIn(" + sourceName + "," + userID + ")"); }
		public static void OnProfileSignOff() { Record("OnProfileSignOff()"); }
		public static void OnEvent(string eventName, string param) { Record("OnEvent(" + eventName + "," + param + ")"); }
	}
}
