/*
 * Shows a cached full-screen cross-promotion image over the scene and turns Escape, taps or clicks
 * into closing it. The object is hidden by parking it at x = -100. TGCustomAds moves it to x = 0
 * and calls ShowAds(true), which copies the ready ad's texture and link from TGCustomAds and asks
 * it to cache the next one. While m_bAdsDisplaying is set, Update handles input, and every close
 * calls back OnCustomFullScreenAdClose so the delegate learns the ad ended. A tap on the image
 * opens the app link before that callback.
 */
using UnityEngine;

public class FullScreenAdController : MonoBehaviour {
	public GameObject m_imageGO;
	public string m_imageRemoteLink;
	public string m_appRemoteLink;
	public bool m_bAdsDisplayed;
    public bool m_bAdsDisplaying;
	private TGCustomAds m_customAds;
	// Use this for initialization
	void Start () {
		GameObject goCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
		m_customAds = goCustomAds ? goCustomAds.GetComponent<TGCustomAds>() : null;
		// Starts off-screen; x = -100 is the hidden position used throughout.
		gameObject.transform.position = new Vector3(-100.0f, gameObject.transform.position.y, gameObject.transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
        // Input is ignored while hidden, so taps on the parked object do nothing.
        if(m_bAdsDisplaying == false) {
            return;
        }
		if(Input.GetKeyDown(KeyCode.Escape)) {
			ShowAds(false);
			if(m_customAds != null) {
				m_customAds.OnCustomFullScreenAdClose();
			}
			return;
		}
		HandleTouchActions();
	}

	/// <summary>
	/// On touch platforms each of the three phase checks reads touch 0 again, so each phase is
	/// handled in the frame it occurs. Elsewhere the left mouse button stands in for touch.
	/// </summary>
	void HandleTouchActions(){
		
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player) {
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase == TouchPhase.Began) {
				    TouchDownAt( Input.GetTouch(0).position );
			    }	
            }
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				    TouchUpAt( Input.GetTouch(0).position );
			    }	
            }
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase == TouchPhase.Canceled) {
				    TouchCanceled( Input.GetTouch(0).position );
			    }	
            }
        }
        else {
            if(Input.GetMouseButtonDown(0)) {
                TouchDownAt( Input.mousePosition );
            }

            if(Input.GetMouseButtonUp(0)) {
                TouchUpAt( Input.mousePosition );
            }
        }
	}
	
	void TouchDownAt( Vector3 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f)) {
            if (hit.transform.tag == "Button") {
                ButtonState buttonScript = hit.transform.GetComponent<ButtonState>();
                buttonScript.TouchDown();
            }
        }
	}
	
	/// <summary>
	/// A release acts only on a button whose ButtonState.m_bPressed is set at release time.
	/// </summary>
	void TouchUpAt( Vector3 position ){
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f)) {
            if (hit.transform.tag == "Button") {
                ButtonState buttonScript = hit.transform.GetComponent<ButtonState>();

                if(buttonScript.m_bPressed) {

					// The ad is hidden before the name checks, so a pressed button with neither
					// name also closes it, but without notifying TGCustomAds.
					ShowAds(false);
					
                    if(hit.transform.name == "CloseButton"){
						if(m_customAds != null) {
							m_customAds.OnCustomFullScreenAdClose();
						}
                    }
                    else if(hit.transform.name == "FullScreenAdImageButton") {
						Utilities.OpenURL(m_appRemoteLink); // App Link
						if(m_customAds != null) {
							m_customAds.OnCustomFullScreenAdClose();
						}
                    }
                }
            }
        }
        // Every tagged button in the scene is released after each touch end, hit or not, so none
        // stays pressed.
        GameObject[] allButtons =  GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject buttonGO in allButtons) {
            ButtonState buttonScript = buttonGO.GetComponent<ButtonState>();
            if(buttonScript!=null) {
                buttonScript.TouchUp();
            }
        }
	}

 	/// <summary>
 	/// A cancelled touch only releases buttons; it never closes the ad.
 	/// </summary>
 	void TouchCanceled(Vector3 position) {
        GameObject[] allButtons =  GameObject.FindGameObjectsWithTag("Button");
        foreach (GameObject buttonGO in allButtons) {
            ButtonState buttonScript = buttonGO.GetComponent<ButtonState>();
            if(buttonScript!=null) {
                buttonScript.TouchUp();
            }
        }
	}

	/// <summary>
	/// Passing true needs the caller to have moved the object on-screen first; this method only
	/// ever moves it back off.
	/// </summary>
	public void ShowAds( bool bShow ){
        m_bAdsDisplaying = bShow;
		if(bShow) {
			// update image
			bool bDone = false;
			GameObject goCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
			if(goCustomAds != null) {
				TGCustomAds dataScript = goCustomAds.GetComponent<TGCustomAds>();

				if(dataScript.m_fullScreenAdsReady && dataScript.m_appForFullScreenAd != null) {
					bDone = true;
					m_bAdsDisplayed = true;
					m_imageGO.renderer.material.mainTexture = dataScript.m_appForFullScreenAd.m_fullScreenImageTexture2D;
                    m_imageGO.GetComponent<ButtonState>().m_texture1 = dataScript.m_appForFullScreenAd.m_fullScreenImageTexture2D;
                    m_imageGO.GetComponent<ButtonState>().m_texture2 = dataScript.m_appForFullScreenAd.m_fullScreenImageTexture2D;
					m_appRemoteLink = dataScript.m_appForFullScreenAd.m_applink;

					// Consuming the ad clears the ready flag and asks TGCustomAds to search for
					// the next app with a full-screen image, which sets the flag again if one is
					// found.
					dataScript.m_fullScreenAdsReady = false;
					dataScript.CacheNextFullScreenAds();
				}
			}

			// If no ad was ready, the display flag is undone and the object returns off-screen, so
			// a show request with nothing cached leaves nothing visible.
			if(!bDone) {
                m_bAdsDisplaying = false;
				gameObject.transform.position = new Vector3(-100.0f, gameObject.transform.position.y, gameObject.transform.position.z);
			}
		}
		else {
			gameObject.transform.position = new Vector3(-100.0f, gameObject.transform.position.y, gameObject.transform.position.z);
		}
	}
}
