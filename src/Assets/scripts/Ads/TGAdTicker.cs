/*
 * Cycles through the apps with icons on this object's own renderer, one every m_interval seconds.
 * A click that hits an object tagged TGAdTicker opens the shown app's link. The renderer stays off
 * until the first app is shown.
 */
using UnityEngine;

public class TGAdTicker : MonoBehaviour {
    private bool m_bUpdated = false;
    private TGApp m_currentApp;
    private TGCustomAds m_customAds;
    private int m_index = -1;

    private float m_timeToChange = 0.0f;
    public float m_interval = 2.0f;
    // Use this for initialization
    void Start () {
        GameObject goCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
        m_customAds = goCustomAds ? goCustomAds.GetComponent<TGCustomAds>() : null;

        this.renderer.enabled = false;
    }
    
    // Update is called once per frame
    void Update () {
        // m_timeToChange starts at 0, so the first frame with time passing shows an app at once;
        // after that it resets to m_interval.
        m_timeToChange -= Time.deltaTime;
        if( m_timeToChange < 0.0f) {
            m_timeToChange = m_interval;
            if(m_customAds != null && m_customAds.m_appsWithIcon.Count > 0) {
                this.renderer.enabled = true;
                m_bUpdated = true;
                m_index++;
                // Wrapping against the current count also covers a shrunken list; for example,
                // index 5 with 3 apps goes back to 0.
                if(m_index > m_customAds.m_appsWithIcon.Count -1) {
                    m_index = 0;
                }

                m_currentApp = m_customAds.m_appsWithIcon[m_index];
                this.renderer.material.mainTexture = m_currentApp.m_imageTexture2D;
            }
        }

        if(!m_bUpdated) {
            return;
        }

        // Only mouse button 0 is checked, and a hit on any object with the tag opens the current
        // link.
        if(Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000.0f)) {
                if (hit.transform.tag == "TGAdTicker") {
                    if(m_currentApp != null && m_currentApp.m_applink != null) {
                        string strURL = m_currentApp.m_applink; // App Link
                        Utilities.OpenURL(strURL);
                    }
                }
            }  
        }
    }
}
