/*
 * Holds the list of promoted apps and chooses the full-screen ad to show. It uses the next app
 * with a cached full-screen image if one is ready, otherwise a Chartboost interstitial.
 * Availability, start and close are reported to one delegate object by SendMessage with fixed
 * method names, so the delegate needs methods with those names. Start initializes Chartboost and
 * then searches for the first custom ad.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGApp {
	public string m_pid;
	public int m_pidNumber = -1;
	public string m_title;
	public string m_description;
	public string m_imageLink;
	public string m_applink;
    public string m_packagename;
	public Texture2D m_imageTexture2D;
    public string m_FullScreenAdImageLink;
    public Texture2D m_fullScreenImageTexture2D;
}

// The maker's cross-promotion ads: the featured apps with their icons, and the full-screen ad shown by
// FullScreenAdController when one is cached, else the Chartboost interstitial
public class TGCustomAds : MonoBehaviour {
    public List<TGApp> m_appsWithIcon = new List<TGApp>();
    public bool m_fullScreenAdsReady;
    public TGApp m_appForFullScreenAd;
    public FullScreenAdController m_fullScreenAdsController;
    public int m_fullScreenIntervalCount = 3;
    private GameObject m_delegate;
    /// <summary>
    /// Starts at -1 so the first search begins at app 0.
    /// </summary>
    private int m_fullScreenAdIndex = -1;

    void Start () {
        this.GetComponent<TGChartboost>().Initialize();
        CacheNextFullScreenAds();
    }

    public void SetDelegate(GameObject delegateObject) {
        m_delegate = delegateObject;
        // A delegate set after an ad became ready is told at once, because the earlier
        // notification had no receiver.
        if(m_fullScreenAdsReady || this.GetComponent<TGChartboost>().IsAdsReady()) {
            TellDelegate("OnCustomFullScreenAdsAvailableFromTGCustomAds");
        }
    }

    public int GetFullScreenIntervalCount() {
        return m_fullScreenIntervalCount;
    }

    public void CacheNextFullScreenAds() {
        // Searches round-robin from the app after the last pick, trying each app at most once.
        // With 4 apps, last index 1, and only app 0 holding a full-screen image, it checks 2 and
        // 3, then picks 0. With no match the ready flag is left as it was; with an empty list the
        // loop never runs.
        for(int n = 0; n < m_appsWithIcon.Count; ++n) {
            m_fullScreenAdIndex = (m_fullScreenAdIndex + 1) % m_appsWithIcon.Count;
            TGApp app = m_appsWithIcon[m_fullScreenAdIndex];
            if(app.m_fullScreenImageTexture2D != null) {
                m_appForFullScreenAd = app;
                m_fullScreenAdsReady = true;
                TellDelegate("OnCustomFullScreenAdsAvailableFromTGCustomAds");
                return;
            }
        }
    }

    public void ShowInterstitial() {
        if(m_fullScreenAdsReady && m_appForFullScreenAd != null) {
            TellDelegate("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
            Transform adTransform = m_fullScreenAdsController.transform;
            // The controller is moved on-screen before ShowAds, which moves it back off only if no
            // custom ad turns out to be ready.
            adTransform.position = new Vector3(0.0f, adTransform.position.y, adTransform.position.z);
            m_fullScreenAdsController.ShowAds(true);
        }
        else if(this.GetComponent<TGChartboost>().IsAdsReady()) {
            TellDelegate("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
            this.GetComponent<TGChartboost>().ShowInterstitial();
        }
    }

    public void OnCustomFullScreenAdClose() {
        TellDelegate("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
    }

    public void OnInterstitialLoaded() {
        TellDelegate("OnCustomFullScreenAdsAvailableFromTGCustomAds");
    }

    public void OnInterstitialClosed() {
        TellDelegate("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
    }

    private void TellDelegate(string message) {
        if(m_delegate != null) {
            m_delegate.SendMessage(message);
        }
    }
}
