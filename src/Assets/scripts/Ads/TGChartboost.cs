/*
 * Wraps the Chartboost SDK interstitial at the default location and relays its cache and close
 * events to the TGCustomAds component on the same object. IsAdsReady and ShowInterstitial do
 * nothing useful until Initialize has run.
 */
using UnityEngine;
using ChartboostSDK;

public class TGChartboost : MonoBehaviour {
	// Use this for initialization

	private bool m_bInitialized;
	
	void Start () {
	}

	public void Initialize() {
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.cacheInterstitial(CBLocation.Default);
		m_bInitialized = true;
	}
	
	public bool IsAdsReady() {
        return m_bInitialized ? Chartboost.hasInterstitial(CBLocation.Default) : false;
    }

	public void ShowInterstitial() {
		if(m_bInitialized && Chartboost.hasInterstitial(CBLocation.Default)) {
			Chartboost.showInterstitial(CBLocation.Default);
		}
	}

	void didCloseInterstitial (CBLocation location) {
		Debug.Log("TGChartboost::didCloseInterstitialEvent: " + location);
		this.GetComponent<TGCustomAds>().OnInterstitialClosed();
		// The next interstitial is requested as soon as one closes, so another can be ready later.
		Chartboost.cacheInterstitial(location);
	}

	void didCacheInterstitial (CBLocation location) {
		Debug.Log("TGChartboost::didCacheInterstitialEvent: " + location);
		this.GetComponent<TGCustomAds>().OnInterstitialLoaded();
	}
}
