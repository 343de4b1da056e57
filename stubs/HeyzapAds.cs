// Stand-in for the Heyzap ads SDK (HeyzapAds, HZInterstitialAd): recorded.
using UnityEngine;

public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	public static void start(string publisherId, int options) { Host.Record("Heyzap: start"); }
}

/// <summary>
/// Calls are only logged here; unlike the Heyzap SDK, no ad is fetched or shown.
/// </summary>
public class HZInterstitialAd
{
	public static void fetch(string tag) { Host.Record("Heyzap: fetch " + tag); }
	public static void show(string tag) { Host.Record("Heyzap: interstitial shown " + tag); }
}
