// Stand-in for the AdMob ad plugin: no network. It prints what a player would see, and a shown
// interstitial closes at once.
using System;
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
	public enum AdSize
	{
		SMART_BANNER
	}

	public static event Action InterstitialLoaded;
	bool bannerShown;
	bool interstitialReady;

	public void CreateBanner(string adUnitId, AdSize adSize, bool isTopPosition, string interstitialId, bool isTestDevice)
	{
	}

	public void RequestAd()
	{
	}

	public void ShowBanner()
	{
		if (!bannerShown)
			Console.WriteLine("ad banner shown");
		bannerShown = true;
	}

	public void HideBanner()
	{
		if (bannerShown)
			Console.WriteLine("ad banner hidden");
		bannerShown = false;
	}

	public void RequestInterstitial()
	{
		InterstitialLoaded?.Invoke();
	}

	public void OnAdLoaded()
	{
		interstitialReady = true;
	}

	public void ShowInterstitial()
	{
		if (!interstitialReady)
			return;
		interstitialReady = false;
		Console.WriteLine("ad interstitial shown");
		gameObject.SendMessage("OnInterstitialClosed");
	}
}
