/*
 * Shows interstitial ads through the Google Mobile Ads plugin as long as the CloseAds preference
 * is 0. On the main menu scene, Start counts visits in a static counter and calls ShowAds every
 * third time. ShowAds shows an interstitial that is already loaded and requested; otherwise it
 * requests a new one, which the loaded callback then tries to show right away. Static fields keep
 * the request and counter state across scene loads and instances. Every interstitial callback
 * except the loaded one clears the request flag, so the next ShowAds requests again.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : MonoBehaviour {
	private BannerView bannerView;
	private static InterstitialAd interstitial;
	/// <summary>
	/// These values are static, so they outlast any single instance or scene.
	/// </summary>
	private static float totalTimeSinceStart = 0;
	private static float secondsThreshold = 5;
	private static bool hasRequestedIntersitial = false;
	public static bool isGameInProgress = false;
	public static bool hasInitialized = false;
	private static float timeSinceLastOpened = 0f;
	private static int mainMenuCount = 0;


	// Use this for initialization
	void Start () {		

		if (PlayerPrefs.GetInt ("CloseAds", 0) == 0) {
			if (Application.loadedLevelName == "MainMenuScene") {
				mainMenuCount++;
				// Example: visits 1 and 2 do nothing, and visit 3 calls ShowAds and resets the
				// count to 0.
				if (mainMenuCount%3==0) {
					ShowAds();
					mainMenuCount = 0;
				}
			} 
		}	
    }

	/// <summary>
	/// While running, adds each frame's deltaTime to the static total, giving the seconds since it
	/// started.
	/// </summary>
	IEnumerator TimeIncrementor(){
		while (true) {
			yield return new WaitForEndOfFrame();
			totalTimeSinceStart += Time.deltaTime;
		}
	}

	public void ShowAds(){
		if (PlayerPrefs.GetInt ("CloseAds", 0) == 0) {
			// Shows only when a requested interstitial has finished loading. Otherwise it
			// snapshots the running time and loads a fresh interstitial, which
			// HandleInterstitialLoaded shows once it is ready.
			if (interstitial != null && interstitial.IsLoaded() && hasRequestedIntersitial) {
				ShowInterstitial ();
			} else {
				timeSinceLastOpened = totalTimeSinceStart;
				RequestInterstitial();
				hasRequestedIntersitial = true;
			}
		}	
	}


	void OnApplicationPause (bool pause) {
		if (PlayerPrefs.GetInt ("CloseAds", 0) == 0) {
		}
	}

	/// <summary>
	/// Builds a smart banner anchored at the bottom, wires its events and loads it; HandleAdLoaded
	/// shows it.
	/// </summary>
	private void RequestBanner()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		// Register for ad events.
		bannerView.OnAdLoaded += HandleAdLoaded;
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
		bannerView.OnAdOpening += HandleAdOpened;
		bannerView.OnAdClosed += HandleAdClosing;
		bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
		// Load a banner ad.
		bannerView.LoadAd(this.createAdRequest());
	}

	private void RequestInterstitial()
	{

		string adunit = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
		// Each call replaces the static interstitial with a new one and subscribes this instance's
		// handlers to it.
		interstitial = new InterstitialAd(adunit);

		// Register for ad events.
		interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += this.HandleInterstitialOpened;
		interstitial.OnAdClosed += this.HandleInterstitialClosing;
		interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd(this.createAdRequest());
	}

	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
				.AddKeyword("game")
				.SetGender(Gender.Male)
				.SetBirthday(new DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "9B30FF")
				.Build();
	}

	private void ShowInterstitial(){
		// Skipped while a game is in progress, so a load that finishes mid-race is only logged.
		if (interstitial.IsLoaded() && !isGameInProgress) {
			interstitial.Show();
		} else {
			print("Interstitial is not ready yet.");
		}
	}
	#region Banner callback handlers

	public void HandleAdLoaded(object sender, EventArgs args)
	{
		bannerView.Show ();
		print("HandleAdLoaded event received.");
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleAdOpened(object sender, EventArgs args) {
		bannerView.Show ();
		print("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, EventArgs args){
		print ("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, EventArgs args){
		print ("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, EventArgs args){
		print ("HandleAdLeftApplication event received");
	}

	#endregion

	#region Interstitial callback handlers

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		ShowInterstitial ();
		// hasInitialized is set once an interstitial loads, whether or not it was shown.
		hasInitialized = true;
		print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
		// Clearing the flag makes the next ShowAds start a new request instead of showing.
		hasRequestedIntersitial = false;
	}

	public void HandleInterstitialOpened(object sender, EventArgs args) {
		print("HandleInterstitialOpened event received");
		hasRequestedIntersitial = false;
	}

	void HandleInterstitialClosing(object sender, EventArgs args){
		print ("HandleInterstitialClosing event received");
		hasRequestedIntersitial = false;
	}

	public void HandleInterstitialClosed(object sender, EventArgs args){
		print ("HandleInterstitialClosed event received");
		hasRequestedIntersitial = false;
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args){
		print ("HandleInterstitialLeftApplication event received");
		hasRequestedIntersitial = false;
	}
	#endregion
}
