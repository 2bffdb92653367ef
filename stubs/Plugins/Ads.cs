// Stand-in for the mobile ad plug-in (UM_AdManager and GoogleMobileAd): an ad service, not
// rebuilt. It keeps what it is given and prints each call; nothing goes over the network.
using System.Collections.Generic;
using UnityEngine;

public sealed class UM_AdManager
{
	static UM_AdManager instance_;
	readonly Dictionary<int, bool> banners_ = new Dictionary<int, bool>();
	int lastBannerId_;

	static UM_AdManager()
	{
		Host.Resetting += () => instance_ = null;
	}

	public static UM_AdManager instance { get { return instance_ ?? (instance_ = new UM_AdManager()); } }

	public void Init()
	{
		Host.Print("ads: init");
	}

	/// <summary>A banner id is a counter.</summary>
	public int CreateAdBanner(TextAnchor anchor)
	{
		lastBannerId_++;
		banners_[lastBannerId_] = true;
		Host.Print("ads: banner " + lastBannerId_ + " created at " + anchor);
		return lastBannerId_;
	}

	public void ShowBanner(int id)
	{
		banners_[id] = true;
		Host.Print("ads: banner " + id + " shown");
	}

	public void HideBanner(int id)
	{
		banners_[id] = false;
		Host.Print("ads: banner " + id + " hidden");
	}
}

public static class GoogleMobileAd
{
	public static void LoadInterstitialAd() { Host.Print("ads: interstitial loaded"); }
	public static void ShowInterstitialAd() { Host.Print("ads: interstitial shown"); }
}
