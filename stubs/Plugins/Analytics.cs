// Stand-in for the analytics plug-in (GoogleAnalytics, its Client, GoogleAnalyticsV3): an
// analytics service, not rebuilt. It prints each hit; nothing goes over the network.
using UnityEngine;

public static class GoogleAnalytics
{
	public static readonly GoogleAnalyticsClient Client = new GoogleAnalyticsClient();

	public static void StartTracking() { Host.Print("analytics: tracking started"); }
}

public sealed class GoogleAnalyticsClient
{
	public void SendScreenHit(string screenName) { Host.Print("analytics: screen " + screenName); }

	public void SendEventHit(string category, string action, string label, long value)
	{
		Host.Print("analytics: event " + category + " / " + action + " = " + value);
	}
}

/// <summary>The analytics component a scene may hold; the scripts only keep a reference to it.</summary>
public sealed class GoogleAnalyticsV3 : MonoBehaviour { }
