/*
 * Counts play sessions and, from Update, preloads an interstitial ad one play before it is due and
 * shows it once playSessions reaches playsPerAd, then resets the count. Each preload also creates
 * a new top-center banner. Other scripts reach it through the static instance.
 */
using UnityEngine;

public class Advertising : MonoBehaviour {
	
	public static Advertising instance; //singleton

	public static string trackingID = "YOUR_TRACKING_ID";
	public int playSessions;
	
	private int bannerID_;
	private const int playsPerAd = 2;
	
	public bool preloadedAd;
	
	private int lastBannerID_ = -1;
	
	void Awake()
	{
		// init the ad manager
		UM_AdManager.instance.Init();
		
		// Starting at -1 means the first interstitial shows on the third AddPlay call: -1→0→1
		// (preload)→2 (show, reset to 0). After that, one shows every two plays.
		playSessions = -1;
		preloadedAd = false;	
		
		instance = this;
	}
	
	void Start()
	{
		bannerID_ = UM_AdManager.instance.CreateAdBanner( TextAnchor.UpperCenter);
		UM_AdManager.instance.HideBanner(bannerID_);
	}
	
	public void ShowAd()
	{
		GoogleMobileAd.ShowInterstitialAd();
	}
	
	// Update is called once per frame
	void Update () {
		if(playSessions == playsPerAd-1 && !preloadedAd)
		{
			Debug.Log ("Ad will show after one more round of play.");
			preloadedAd = true;
			GoogleMobileAd.LoadInterstitialAd();
			
			// The replaced banner's ID is kept so hideBannerAd hides it along with the new one.
			lastBannerID_ = bannerID_;
			bannerID_ = UM_AdManager.instance.CreateAdBanner(TextAnchor.UpperCenter);
			
		}
		
		if(playSessions == playsPerAd)
		{
			GoogleMobileAd.ShowInterstitialAd();
			playSessions = 0;
			preloadedAd = false;
		}
	}
	
	public void AddPlay()
	{
		Debug.Log ("Adding play session to counter, currently at "+ playSessions);
		playSessions++;
	}
	
	public void showBannerAd() {
		UM_AdManager.instance.ShowBanner(bannerID_);
	}
	public void hideBannerAd() {
				
		UM_AdManager.instance.HideBanner(bannerID_);
		if(lastBannerID_ != -1)
			UM_AdManager.instance.HideBanner(lastBannerID_);
		
		
	}
	
	public void PreloadAd()
	{
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		GoogleAnalytics.Client.SendEventHit(eventCategory, eventAction, eventLabel, value);
	}
	
}
