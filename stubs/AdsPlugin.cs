// Stand-in for the maker's interstitial ads plug-in (AdsPlugin): recorded.
using UnityEngine;

public class AdsPlugin
{
	public static readonly AdsPlugin Instance = new AdsPlugin();

	public void ShowInterstitial() { Host.Record("AdsPlugin: interstitial shown"); }
}
