// Stand-in for the AdMob Android plug-in, an ad service that is not rebuilt: each call prints what it
// would do; no ad network is called. An interstitial is ready once requested and used up when shown.
using UnityEngine;

public enum AdMobAndroidAd { phone320x50 }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
	static bool ready;

	public static void init(string publisherId) { Debug.Log("AdMob: init " + publisherId); }

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) { Debug.Log("AdMob: banner " + type + " at " + placement); }

	public static void requestInterstital(string unitId)
	{
		ready = true;
		Debug.Log("AdMob: interstitial requested " + unitId);
	}

	public static bool isInterstitalReady() => ready;

	public static void displayInterstital()
	{
		ready = false;
		Debug.Log("AdMob: interstitial shown");
	}
}
