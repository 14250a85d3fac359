// Stand-in for the Google Mobile Ads plugin, not the real ad service: a request is answered at once with
// a blank ad, and showing it prints "ad BLOCKID".
using System;

public static class GoogleMobileAdsPlugin
{
	static string blockID;

	public static event Action InterstitialReceivedAd;
	public static event Action<string> InterstitialFailedToReceiveAd;

	public static void CreateInterstitial (string blockID)
	{
		GoogleMobileAdsPlugin.blockID = blockID;
	}

	public static void RequestInterstitial (bool isTesting)
	{
		InterstitialReceivedAd?.Invoke ();
	}

	public static void ShowInterstitial ()
	{
		Console.WriteLine ("ad " + blockID);
	}
}
