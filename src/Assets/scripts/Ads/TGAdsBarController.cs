/*
 * Fills a bar of icon buttons and title labels with apps from TGCustomAds, and opens an app's link
 * when its button is tapped. Start deactivates every button, blanks its title and stores a
 * placeholder TGApp per button, then fills the bar or hides it depending on whether apps exist.
 * UpdateAds writes apps in list order into the first buttons and records each in m_appInfos, which
 * TappedOnButton reads by index. m_titles is indexed alongside m_buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TGAdsBarController : MonoBehaviour {
    public bool m_bVisible = true;
    public GameObject[] m_buttons;
    public TextMesh[] m_titles;
    private TGCustomAds m_customAds;
    private ArrayList m_allButtonImages = new ArrayList();
    private ArrayList m_appInfos = new ArrayList();

    void Start () {
        GameObject goCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
        m_customAds = goCustomAds ? goCustomAds.GetComponent<TGCustomAds>() : null;

        for(int n = 0; n < m_buttons.Length; ++n) {
            m_buttons[n].SetActive(false);
            m_titles[n].text = string.Empty;
            m_allButtonImages.Add(0);
            TGApp newApp = new TGApp();
            m_appInfos.Add(newApp);
        }

        if(m_customAds != null && m_customAds.m_appsWithIcon.Count > 0) {
            UpdateAds();
            m_bVisible = true;
        }
        else {
            SetIconsVisible(false);
        }
    }

    /// <summary>
    /// Showing reactivates every button, even those beyond the app count, then refills from the
    /// current list.
    /// </summary>
    public void SetIconsVisible( bool bVisible ) {
        m_bVisible = bVisible;
        for(int n = 0; n < m_buttons.Length; ++n) {
            m_buttons[n].SetActive(bVisible);
        }
        if(m_bVisible) {
            UpdateAds();
        }
    }

    public void UpdateAds() {
        if(m_customAds == null) {
            return;
        }

        List<TGApp> apps = m_customAds.m_appsWithIcon;
        if(apps.Count > 0) {
            try {
                int nCountIndex = -1;
                // Fills the smaller of app count and button count in list order; for example, 12
                // apps and 9 buttons fill buttons 0..8 with the first 9 apps.
                int nLength = apps.Count > m_buttons.Length ? m_buttons.Length : apps.Count;
                for(int n = 0; n < apps.Count; ++n) {
                    TGApp oItem = apps[n];
                    nCountIndex++;
                    if(nCountIndex >= nLength) {
                        break;
                    }
                    
                    GameObject itemGO = m_buttons[nCountIndex];
                    itemGO.SetActive(true);
                    
                    if(oItem.m_imageTexture2D != null) {
						// The current material instance is copied and then destroyed, so this
						// button's texture change affects only its new copy and the old instance
						// is freed.
						Material oCopyMaterial = new Material(itemGO.renderer.material);
					Destroy(itemGO.renderer.material);
						itemGO.renderer.material = oCopyMaterial;

                        itemGO.renderer.material.mainTexture = oItem.m_imageTexture2D;
                        itemGO.GetComponent<ButtonState>().m_texture1 = oItem.m_imageTexture2D;
                        itemGO.GetComponent<ButtonState>().m_texture2 = oItem.m_imageTexture2D;
                        m_allButtonImages[nCountIndex] = 1;
                    }
                    else {
                        itemGO.renderer.material.mainTexture = null;
                        itemGO.GetComponent<ButtonState>().m_texture1 = null;
                        itemGO.GetComponent<ButtonState>().m_texture2 = null;
                        m_allButtonImages[nCountIndex] = 0;
                    }

                    string strTitle = oItem.m_title;
                    // Titles over 13 characters keep 11 and gain "..", so a 20-character title
                    // shows as 13.
                    if(strTitle.Length > 13) { 
                        strTitle = strTitle.Remove(11, strTitle.Length - 11);
                        strTitle = strTitle + "..";
                    }
                    m_titles[nCountIndex].text = strTitle;

                    m_appInfos[nCountIndex] = oItem;
                }
            }
            catch(System.Exception ex) {
                // Any exception stops the fill at that slot and is only logged; earlier slots stay
                // filled and later ones keep their previous contents.
                Debug.Log ("Exception Catch in TGAdsBarController::UpdateAds: " + ex.Message);
            }
        }
    }
    /// <summary>
    /// Maps the names AppImage1 through AppImage9 to indices 0..8; any other name does nothing.
    /// m_appInfos holds one entry per button, so a matched name must fall within the button count.
    /// </summary>
    public void TappedOnButton(string hitName) {
        int nIndex = -1;
        if(hitName == "AppImage1") {
            nIndex = 0;
        }
        else if(hitName == "AppImage2") {
            nIndex = 1;
        }
        else if(hitName == "AppImage3") {
            nIndex = 2;
        }
        else if(hitName == "AppImage4") {
            nIndex = 3;
        }
        else if(hitName == "AppImage5") {
            nIndex = 4;
        }
        else if(hitName == "AppImage6") {
            nIndex = 5;
        }
        else if(hitName == "AppImage7") {
            nIndex = 6;
        }
        else if(hitName == "AppImage8") {
            nIndex = 7;
        }
        else if(hitName == "AppImage9") {
            nIndex = 8;
        } 
        if(nIndex >= 0) {
            TGApp oApp = (TGApp)m_appInfos[nIndex];
            // Unfilled slots hold a placeholder TGApp with a null link, so tapping them opens
            // nothing.
            if(oApp.m_applink != null) {
                Utilities.OpenURL(oApp.m_applink);
            }
        }
    }
}
