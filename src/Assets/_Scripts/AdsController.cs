/*
 * Shows an interstitial ad through GoogleMobileAdsPlugin once every KillsToShow calls to showAds,
 * but only after one has loaded. The plugin's received event sets downloaded, and showAds clears
 * both flags so that Update requests a fresh ad.
 */
using UnityEngine;

public class AdsController : MonoBehaviour {
	public string BlockID;
	public int KillsToShow;
	private bool requested = false;
	private bool downloaded = false;
	private int kills = 0;
	public static AdsController instance;
	void Start () {
		instance = this;
		GoogleMobileAdsPlugin.CreateInterstitial (BlockID);
		GoogleMobileAdsPlugin.RequestInterstitial (true);
	}
	void Update ()
	{
		// Sends one request while none is pending or loaded.
		if (!downloaded && !requested) {
			requested = true;
			GoogleMobileAdsPlugin.CreateInterstitial (BlockID);
			GoogleMobileAdsPlugin.RequestInterstitial (true);
		}
	}


	public static void showAds()
	{
		// kills rises after the check, so with KillsToShow 3 and an ad loaded the fourth call
		// shows it and leaves kills at 1.
		if (instance.kills >= instance.KillsToShow && instance.downloaded) {
			instance.kills = 0;
			instance.downloaded = false;
			instance.requested = false;
			GoogleMobileAdsPlugin.ShowInterstitial ();
		}
		instance.kills++;
	}



	void OnEnable()
	{
		GoogleMobileAdsPlugin.InterstitialReceivedAd += HandleReceivedAd;
		GoogleMobileAdsPlugin.InterstitialFailedToReceiveAd += HandleFailedToReceiveAd;
	}
	
	void OnDisable()
	{
		GoogleMobileAdsPlugin.InterstitialReceivedAd -= HandleReceivedAd;
		GoogleMobileAdsPlugin.InterstitialFailedToReceiveAd -= HandleFailedToReceiveAd;
	}
	
	
	public void HandleReceivedAd()
	{
		downloaded = true;

	}
	public void HandleFailedToReceiveAd(string message)
	{
		
	}
}
