// Plain stand-in for the Java ad plugin com.dorriza.plugin.miad.MiADPlugin: shows nothing; every interstitial (also used for rewarded ads) counts as played and is reported back.
using UnityEngine;
using com.unity3d.player;

namespace com.dorriza.plugin.miad
{
	public static class MiADPlugin
	{
		// The object whose MiAdmobMgr hears OnAwardedAdPlayed: AdManager adds it to GlobalObjs.
		public static string ReceiverName = "GlobalObjs";
		public static int AdsPlayed = 0;
		public static bool BannerShown = false;

		public static void InitAd() { Debug.Log("MiADPlugin.InitAd"); }
		public static void ShowBanner() { BannerShown = true; Debug.Log("MiADPlugin.ShowBanner"); }
		public static void CloseBanner() { BannerShown = false; Debug.Log("MiADPlugin.CloseBanner"); }
		public static void LodeAd() { Debug.Log("MiADPlugin.LodeAd"); }

		public static void ShowInterstitial()
		{
			AdsPlayed++;
			Debug.Log("MiADPlugin.ShowInterstitial");
			UnityPlayer.UnitySendMessage(ReceiverName, "OnAwardedAdPlayed", null);
		}
	}
}
