// Plain stand-in for the Java class com.unity3d.player.UnityPlayer: UnitySendMessage queues the message and delivers it by GameObject.SendMessage on a later frame, as on a device.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		static List<string[]> mQueue = new List<string[]>();
		static GameObject mPump = null;

		// A null message calls the method without an argument.
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			mQueue.Add(new string[] { gameObjectName, methodName, message });
			if (!mPump)
			{
				mPump = new GameObject("UnityPlayer");
				mPump.AddComponent<Pump>();
				Object.DontDestroyOnLoad(mPump);
			}
		}

		internal class Pump : MonoBehaviour
		{
			void Update()
			{
				string[][] messages = mQueue.ToArray();
				mQueue.Clear();
				foreach (string[] m in messages)
				{
					GameObject receiver = GameObject.Find(m[0]);
					if (receiver == null)
						Debug.LogWarning("UnitySendMessage: object " + m[0] + " not found");
					else if (m[2] == null)
						receiver.SendMessage(m[1]);
					else
						receiver.SendMessage(m[1], m[2]);
				}
			}
		}
	}
}
