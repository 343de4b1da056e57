/*
 * Runs a rating and quit dialog that also lists randomly ordered featured apps. Start lays out the
 * buttons and gives every slot a blank title and a placeholder TGApp. CheckAndUpdateApps then
 * shuffles the TGCustomAds app list into the slots or, with nothing to show, hides the app panel.
 * Update maps Escape to a delayed close and touches or clicks to raycast button handling. Featured
 * slots open their app link; Cancel resumes the paused game or menu controller and closes, Quit
 * exits, and Review does the same as Cancel and also calls Utilities.GotoRating. m_appInfos is
 * indexed like m_AppGOs, so a slot's position ties its button to the app it shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RatingScreenController : MonoBehaviour {
    public bool m_bRatingEnabled = true;
	public RatingScreenFeaturedApp[] m_AppGOs;
    public GameObject m_cancelButton;
    public GameObject m_quitButton;
    public GameObject m_reviewButton;
    public GameObject m_appUX;
    public GameObject m_dialogUX;
	private TGCustomAds m_customAds;

	private List<RatingScreenFeaturedApp> m_AppGOsRandom = new List<RatingScreenFeaturedApp>();
    private ArrayList m_allButtonImages = new ArrayList();
	private ArrayList m_appInfos = new ArrayList();

    /// <summary>
    /// Set once Escape is handled, so later frames ignore all input while the delayed destroy is
    /// pending.
    /// </summary>
    private bool m_bDestoyed = false;

	void Start () {
        // Without the review button, quit and cancel are placed 1 unit left and right of this
        // object's centre.
        if(!m_bRatingEnabled) {
            m_reviewButton.SetActive(false);
            this.m_quitButton.transform.position = new Vector3(transform.position.x - 1.0f, m_quitButton.transform.position.y, m_quitButton.transform.position.z);
            this.m_cancelButton.transform.position = new Vector3(transform.position.x + 1.0f, m_cancelButton.transform.position.y, m_cancelButton.transform.position.z);
        }
        GameObject goCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
        m_customAds = goCustomAds ? goCustomAds.GetComponent<TGCustomAds>() : null;

		// The working list keeps m_AppGOs' order, so slot n here and m_AppGOs[n] in TouchUpAt are
		// the same object.
		for(int n = 0; n < m_AppGOs.Length; ++n) {
			RatingScreenFeaturedApp itemGO = m_AppGOs[n];
			m_AppGOsRandom.Add(itemGO);
		}

		for(int n = 0; n < m_AppGOsRandom.Count; ++n) {
			RatingScreenFeaturedApp itemGO = m_AppGOsRandom[n];
			itemGO.m_appTitle.text = string.Empty;
			itemGO.m_appDescription.text = string.Empty;
            // One entry per slot goes into both lists, so later writes by slot index stay in
            // range. The placeholder TGApp has a null link, so tapping an unfilled slot opens
            // nothing.
            m_allButtonImages.Add(0);
            TGApp newApp = new TGApp();
            m_appInfos.Add(newApp);
		}
				
       CheckAndUpdateApps();
	}

	void CheckAndUpdateApps() {
		// With no ad component, no apps or no slots, the app panel is hidden and the dialog shifts
		// up 3.5 units.
		if(m_customAds == null || m_customAds.m_appsWithIcon.Count == 0 || m_AppGOs.Length == 0) {
			m_appUX.SetActive(false);
			m_dialogUX.transform.position = new Vector3(m_dialogUX.transform.position.x, m_dialogUX.transform.position.y + 3.5f, m_dialogUX.transform.position.z);
			return;
		}
		
		ArrayList tempAllItems = new ArrayList();
		for(int n = 0; n < m_customAds.m_appsWithIcon.Count; ++n) {
			tempAllItems.Add(m_customAds.m_appsWithIcon[n]);
		}

		// A random index is drawn and removed until none remain, which gives a random order of all
		// apps. With 3 apps the first draw is from 0..2, the next from 0..1, and the last is 0.
		ArrayList allItems = new ArrayList();
		while(tempAllItems.Count > 0) {
			int nRandomItem = TGUnityUtilities.RandomNumber(0, tempAllItems.Count-1);
			allItems.Add(tempAllItems[nRandomItem]);
			tempAllItems.RemoveAt(nRandomItem);
		}

		// Only the smaller of app count and slot count is filled. For example, 7 apps and 4 slots
		// fill slots 0..3 with the first 4 shuffled apps, while 2 apps and 4 slots leave slots 2
		// and 3 blank.
		int nLength = m_customAds.m_appsWithIcon.Count > m_AppGOsRandom.Count ? m_AppGOsRandom.Count : m_customAds.m_appsWithIcon.Count;
		int nCountIndex = -1;
		for(int n = 0; n < allItems.Count; ++n) {
            TGApp oItem = (TGApp)allItems[n];
			nCountIndex++;
			if(nCountIndex >= nLength) {
				break;
			}
			RatingScreenFeaturedApp itemGO = m_AppGOsRandom[nCountIndex];
			if(oItem.m_imageTexture2D != null) {
				// Each slot gets its own material copy before its texture is set, so slots that
				// shared a material don't all show the same icon.
				Material oCopyMaterial = new Material(itemGO.m_image.renderer.material);
				itemGO.m_image.renderer.material = oCopyMaterial;
				
				itemGO.m_image.renderer.material.mainTexture = oItem.m_imageTexture2D;
                m_allButtonImages[nCountIndex] = 1;
            }
			else {
                // Without an icon texture, the texture is cleared on the material the slot already
                // has.
                itemGO.m_image.renderer.material.mainTexture = null;
                 m_allButtonImages[nCountIndex] = 0;
			}

            string strTitle = oItem.m_title;
            // Titles over 22 characters keep 20 and gain "..", so a 25-character title becomes 22.
            // Descriptions below do the same at 33 and 31.
            if(strTitle.Length > 22) { 
                strTitle = strTitle.Remove(20, strTitle.Length - 20);
                strTitle = strTitle + "..";
            }

            string strDesc = oItem.m_description;
            if(strDesc.Length > 33) { 
                strDesc = strDesc.Remove(31, strDesc.Length - 31);
                strDesc = strDesc + "..";
            }

			itemGO.m_appTitle.text = strTitle;
			itemGO.m_appDescription.text = strDesc;
			m_appInfos[nCountIndex] = oItem;
        }
    }

    /// <summary>
    /// Resumes whichever of the game and menu controllers exist, then destroys this screen 0.1 s
    /// later.
    /// </summary>
    void DestroyScreen() {
        GameObject goGame = GameObject.FindGameObjectWithTag("GameController");
        if(goGame) {
            goGame.GetComponent<GameController>().ContinueFromPausedState();
        }
        GameObject menuGame = GameObject.FindGameObjectWithTag("MenuController");
        if(menuGame) {
            menuGame.GetComponent<MenuController>().ContinueFromPausedState();
        }
        Destroy(gameObject,0.1f);
    }

	void Update () {
        if(m_bDestoyed) {
            return;
        }
		if(Input.GetKeyDown(KeyCode.Escape)) {
            m_bDestoyed = true;
            // Destroy is delayed twice: 0.1 s by Invoke, then 0.1 s inside DestroyScreen.
            Invoke("DestroyScreen", 0.1f);
            return;
		}
		HandleTouchActions();
	}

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
	/// Button names decide the action, so the slot objects and the CancelButton, QuitButton and
	/// ReviewButton objects must keep these names.
	/// </summary>
	void TouchUpAt( Vector3 position ){
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f)) {
            if (hit.transform.tag == "Button") {
                ButtonState buttonScript = hit.transform.GetComponent<ButtonState>();

                if(buttonScript.m_bPressed) {
				
					
					// if the button is a featured app. Do URL open
					for(int n = 0; n < m_AppGOs.Length; ++n) {
						if(m_AppGOs[n].gameObject.name == hit.transform.name) {
							TGApp oApp = (TGApp)m_appInfos[n];
							if(oApp.m_applink != null) {
								string strURL = oApp.m_applink;
                                Utilities.OpenURL(strURL);
							}
							break;
						}
					}

                    // Cancel and Review resume the paused controllers as DestroyScreen does, and
                    // these branches return before the release pass below.
                    if(hit.transform.name == "CancelButton"){
                        GameObject goGame = GameObject.FindGameObjectWithTag("GameController");
                        if(goGame) {
                            goGame.GetComponent<GameController>().ContinueFromPausedState();
                        }
                        GameObject menuGame = GameObject.FindGameObjectWithTag("MenuController");
                        if(menuGame) {
                            menuGame.GetComponent<MenuController>().ContinueFromPausedState();
                        }
                        Object.DestroyObject(gameObject,0.1f);
                        return;
                    }
                    else if(hit.transform.name == "QuitButton") {
                        Application.Quit();
                        return;
                    }
                    else if(hit.transform.name == "ReviewButton") {
                        GameObject goGame = GameObject.FindGameObjectWithTag("GameController");
                        if(goGame) {
                            goGame.GetComponent<GameController>().ContinueFromPausedState();
                        }
                        GameObject menuGame = GameObject.FindGameObjectWithTag("MenuController");
                        if(menuGame) {
                            menuGame.GetComponent<MenuController>().ContinueFromPausedState();
                        }
                        Object.DestroyObject(gameObject,0.1f);
                        // The screen object still exists during this call, because its destroy was
                        // scheduled 0.1 s ahead.
                        Utilities.GotoRating();
                        return;
                    }
                }
            }
        }
        // Every tagged button is released after a touch end that did not close the screen, so none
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
 	/// A cancelled touch only releases buttons.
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
}
