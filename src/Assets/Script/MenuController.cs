/*
 * Drives the main menu screen. It reads first-touch or mouse input, raycasts into objects tagged
 * Button, and acts on a release only when that button's ButtonState reports it was pressed. Each
 * button is chosen by its GameObject name. The private m_bPause flag blocks all input while a
 * rating screen, a store screen or a full-screen ad is up; overlays clear it through
 * ContinueFromPausedState and the ad delegate callbacks. String callbacks from the multiplayer
 * service are appended to a debug text mesh, and a connected room id is written to PlayerPrefs
 * before the GamePlay level is loaded.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;
	public GameObject m_soundButton;
	public GameObject m_helpScreenPrefab;
	public GameObject m_loadingScreenPrefab;
	public GameObject m_ratingScreenPrefab;
	public TGAdsBarController m_adsBarController;

	public TextMesh m_debugMessageTM;						
	public GameObject m_incomingGameRequestDisplay;
	public GameObject m_storeScreenPrefab;	
	public GameObject m_achievementsButton;
	
	private TGCustomAds m_customAds;
	/// <summary>
	/// Set on the first custom full-screen ad offer, so at most one such ad is shown while this
	/// menu lives.
	/// </summary>
	private bool m_bFullScreenAdsShown = false;
	/// <summary>
	/// While true, Update returns at once, so no key, touch or click is handled until something
	/// calls ContinueFromPausedState or an ad-closed callback runs.
	/// </summary>
	private bool m_bPause = false;
	private static bool m_bFirstLaunch = true;

	public float m_xDisplace;	
	public GameObject[] m_androidBrandingImages;
	public GameObject m_menuBall;
		
	void Start () 
	{
		Utilities.EnablePlusOneButton(true, 1,0,0,1);
		// The custom ads object is optional: without a TGCustomAds-tagged object, m_customAds
		// stays null and every ad path below checks for that.
		GameObject tgCustomAds = GameObject.FindGameObjectWithTag("TGCustomAds");
		m_customAds = tgCustomAds == null ? null : tgCustomAds.GetComponent<TGCustomAds>();
		if( m_customAds != null )
		{
			// Registers this menu to receive the On...FromTGCustomAds callbacks; OnDisable clears
			// the registration again.
			m_customAds.SetDelegate(this.gameObject);
		}
		
		// Starts the interstitial ad SDK and prefetches a default interstitial when the menu
		// opens.
		HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID",HeyzapAds.FLAG_NO_OPTIONS);
        HZInterstitialAd.fetch("default");
        
		if(TGInAppPurchases.Instance.m_systemReady)
		{
		}
		
	    // Grants 5 free hints only once per install, guarded by a stored flag; Flush writes the
	    // flag right away so a crash cannot grant them twice.
	    if(!PlayerPrefs.GetBool("FreeHintsAdded",false))
	    {
	    	Unibiller.CreditBalance("Hints", 5m);
	    	PlayerPrefs.SetBool("FreeHintsAdded", true);
	    	PlayerPrefs.Flush();
	    }
			
        // Menu music follows the saved sound setting at startup; the SoundButton handler below
        // toggles it the same way.
        if(SoundManager.IsSoundEnabled())
        {
        	audio.Play();
        }
        else
        {
        	audio.Stop();
        }        
        
        
        // Places the achievements button near the top-right corner. The corner in screen pixels is
        // converted to world space and then moved 1.36 units left and 1.26 down, with z fixed at
        // -2.
        Vector3 loc = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth,Camera.main.pixelHeight,0));
        loc.x -= 1.36f;
		loc.y -= 1.26f;
		loc.z = -2;
		m_achievementsButton.transform.position = new Vector3(loc.x,loc.y,loc.z);
	}
	
	void OnEnable()
	{
		Utilities.StartSessionLog();
	}
	
	void OnDisable()
	{
		if(m_customAds != null)
		{
			m_customAds.SetDelegate(null);
		}		
	}
		
	void Update () 
	{
		// Input is ignored while paused by an overlay or while a custom full-screen ad is on
		// screen, so taps do not leak through to menu buttons behind it.
		if(m_bPause == true )
		{
			return;
		}
		
		if( m_customAds != null && m_customAds.m_fullScreenAdsController.m_bAdsDisplaying == true )
		{
			return;			
		}
		
		// Back or Menu keys open the rating screen and pause the menu; that screen is expected to
		// call ContinueFromPausedState to resume.
		if ( (Input.GetKeyDown(KeyCode.Escape) ) || ( Input.GetKeyDown(KeyCode.Menu) ) )
		{
			m_bPause = true;	
			Instantiate(m_ratingScreenPrefab,m_ratingScreenPrefab.transform.position,m_ratingScreenPrefab.transform.rotation);
			return;
		}

		HandleTouchActions();	
	}
	
	/// <summary>
	/// Only touch 0 is read on mobile; the Began, Ended and Canceled checks route to down, up and
	/// cancel handlers. On other platforms mouse button 0 mimics a touch.
	/// </summary>
	void HandleTouchActions()
	{
		if ((Application.platform == RuntimePlatform.Android) || 
		(Application.platform == RuntimePlatform.IPhonePlayer) ||
		(Application.platform == RuntimePlatform.WP8Player))
		{
			if (Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began )
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
			
			if (Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended )
				{
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			
			if (Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Canceled )
				{
					TouchCanceled(Input.GetTouch(0).position);
				}						
			}	
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);				
			}
			if(Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);				
			}				
		}
	}
		
	/// <summary>
	/// Raycasts up to 1000 units from the touch point. A hit on a Button marks it pressed and plays
	/// the click sound at the camera's depth when sound is on.
	/// </summary>
	void TouchDownAt(Vector3 position)
    {		
    	Ray ray = Camera.main.ScreenPointToRay(position);
   		RaycastHit hit;
   		if (Physics.Raycast(ray, out hit,1000))
   		{
   			if( hit.transform.tag == "Button")
   			{
   				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
   				buttonState.TouchDown();
   				if(SoundManager.IsSoundEnabled())
	        	{	   			
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0,0,Camera.main.transform.position.z));					
	        	}
   			}
   		}        
	}
	
	/// <summary>
	/// A button acts only if it was pressed by an earlier TouchDownAt, so a press begun elsewhere
	/// and released over a button does nothing.
	/// </summary>
	void TouchUpAt(Vector3 position)
    {	
    	Ray ray = Camera.main.ScreenPointToRay(position);
   		RaycastHit hit;
   		if (Physics.Raycast(ray, out hit,1000))
   		{
   			if( hit.transform.tag == "Button")
   			{
   				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
   				if(buttonState.m_bPressed)
   				{
					if(hit.transform.name == "MultiPlayerButton")
					{	
						// The multiplayer delegate is cleared before each scene change in this
						// file, so service callbacks are not sent to this menu after it leaves.
						MPServices.Instance.SetDelegateClass(string.Empty);							
						Application.LoadLevel("MultiPlayerConnection");						
					}
	   				else if (hit.transform.name == "RateButton")	
	   				{
	   					Utilities.GotoRating();
	   				}
	   				else if (hit.transform.name == "StoreButton")	
	   				{
	   				
						// The store screen pauses the menu in the same way as the rating screen.
						m_bPause = true;	
	   					Instantiate(m_storeScreenPrefab,m_storeScreenPrefab.transform.position,m_storeScreenPrefab.transform.rotation);		
	   				}			   				
	   				else if (hit.transform.name == "ShareButton")	
					{
						Utilities.Share("Im enjoying puzzle game Roll Me: ");
					}
					else if (hit.transform.name == "PlayButton")	
					{
						// Play is delayed: the menu ball animation starts now, the loading screen
						// appears after 0.4 s, and LevelSelection loads after 0.6 s.
						MPServices.Instance.SetDelegateClass(string.Empty);														
						m_menuBall.animation.Play();
						Invoke("ShowLoading", 0.4f);
						Invoke("LaunchGamePlay", 0.6f);
					}						
	   				else if (hit.transform.name == "SoundButton")	
	   				{
	   					// Toggles the stored sound setting, then reads it back both to set the
	   					// button's ACTIVE or INACTIVE look and to start or stop the music.
	   					SoundManager.SetSoundEnabled(!SoundManager.IsSoundEnabled());
						if(SoundManager.IsSoundEnabled())
						{
							m_soundButton.GetComponent<ButtonState>().SetState(ButtonState.State.ACTIVE);							
						}	
						else
						{
							m_soundButton.GetComponent<ButtonState>().SetState(ButtonState.State.INACTIVE);							
						}	
						
				        if(SoundManager.IsSoundEnabled())
				        {
				        	audio.Play();
				        }
				        else
				        {
				        	audio.Stop();
				        }	  	   					
	   				}	
	   				else if (hit.transform.name == "MoreFreeAppsButton")	
	   				{
	   					Utilities.ShowMoreApps();
	   				}	
	   				else if (hit.transform.name == "ShowAchievementsButton")	
	   				{
	   					AchievementsController.Instance.ShowAchievements();
	   				}	   				   				   				   				   				   				   				   							
	   				else if( m_adsBarController != null )	
					{
						m_adsBarController.TappedOnButton(hit.transform.name);
					}					   				
   				}
   			}   			   			
   		}
		   		
		// Every Button-tagged object is released after any touch-up, hit or miss, so no button
		// stays drawn as pressed.
		GameObject[] buttonArray = GameObject.FindGameObjectsWithTag("Button");

		for(int i = 0 ; i < buttonArray.Length ; i++)
		{
			ButtonState buttonState = buttonArray[i].GetComponent<ButtonState>();
			if(buttonState != null)
			{
				buttonState.TouchUp();
			}
		}   
	}
	
	void ShowLoading ()
	{
		Instantiate(m_loadingScreenPrefab,m_loadingScreenPrefab.transform.position,m_loadingScreenPrefab.transform.rotation);
	}
	
	/// <summary>
	/// A cancelled touch releases all buttons without running any action.
	/// </summary>
	void TouchCanceled(Vector3 position)
    {		
		GameObject[] buttonArray = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0 ; i < buttonArray.Length ; i++)
		{
			ButtonState buttonState = buttonArray[i].GetComponent<ButtonState>();
			if(buttonState != null)
			{
				buttonState.TouchUp();
			}
		}
	}
	
	/// <summary>
	/// Sets ShowHelp to 1 and flushes it before loading LevelSelection.
	/// </summary>
	void LaunchGamePlay()
	{
		MPServices.Instance.SetDelegateClass(string.Empty);
    	PlayerPrefs.SetInt("ShowHelp",1);
    	PlayerPrefs.Flush();
        Application.LoadLevel("LevelSelection");	
	}
	
	/// <summary>
	/// Called by overlays such as the rating or store screen when they close, to let Update handle
	/// input again.
	/// </summary>
	public void ContinueFromPausedState()
	{
		m_bPause = false;
	}	
	
	/// <summary>
	/// Shows the custom interstitial only on the first availability notice; later notices return
	/// early because of m_bFullScreenAdsShown.
	/// </summary>
	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
		if( m_bFullScreenAdsShown == true )
			return;
					   		
   		if( m_customAds != null )
   		{
	   		m_bFullScreenAdsShown = true;			
	   		m_customAds.ShowInterstitial();
	   	}
	}
	
	/// <summary>
	/// The ad-started and ad-closed callbacks pause and resume menu input around a custom
	/// full-screen ad.
	/// </summary>
	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
		m_bPause = true;
	}
	
	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
		m_bPause = false;
				
		Debug.Log("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");		
	}	
	
	/// <summary>
	/// Accepts the pending invitation and plays the reverse animation to hide the incoming request
	/// panel.
	/// </summary>
	public void PlayWithNewIncomingRequest()
    {            
    	MPServices.Instance.AcceptWithNewInvite();            
        m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
    }	
    
  
    /// <summary>
    /// Messages are appended only while the debug text mesh is active, so the text does not grow
    /// when it is hidden.
    /// </summary>
    private void UpdateDebugMessageList(string message)
    {
    	if(m_debugMessageTM.gameObject.activeSelf)
    	{
	    	m_debugMessageTM.text += message + "\n";
    	}
    }
    
    public void OnGPGSignedIn(string result)
    {
    	UpdateDebugMessageList("OnGPGSignedIn:: " + result);
    }

    public void OnTGGPGRoomCreated(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomCreated:: " + result);    	
    }

    public void OnTGGPGRoomJoined(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomJoined:: " + result);    	
    }

    public void OnTGGPGRoomConnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomConnected:: " + result);    	
    }
    
    public void OnTGGPGMessageRecieved(string result)
    {
    	UpdateDebugMessageList("OnTGGPGMessageRecieved:: " + result);   	
    }

    public void OnTGGPGRoomStatusConnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomStatusConnected:: " + result);
    	// An empty room id is ignored. Otherwise the multiplayer game flags are stored and
    	// flushed, the game number starts at 0, the loading screen is shown, and GamePlay loads
    	// 0.05 s later.
    	if(result.Length > 0)
    	{
			PlayerPrefs.SetBool("MultiPlayerGame",true);
			PlayerPrefs.SetString("MultiPlayerRoomId",result);
			PlayerPrefs.SetInt("GameNumber",0);
			PlayerPrefs.SetBool("OpponentLeft",false);	
			PlayerPrefs.Flush();
			
	      	MPServices.Instance.SetDelegateClass(string.Empty);						
			Instantiate(m_loadingScreenPrefab,m_loadingScreenPrefab.transform.position,m_loadingScreenPrefab.transform.rotation);
			Invoke("StartGamePlay", 0.05f);    		  		
    	}     	
    }
    	
    void StartGamePlay()
    {
    	Application.LoadLevel("GamePlay");
    }

    public void OnTGGPGRoomStatusDisconnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomStatusDisconnected:: " + result);  		    
    }
    
    public void OnTGGPGRoomPeerStatusConnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusConnected:: " + result);     	
    }

    public void OnTGGPGRoomPeerStatusDisconnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusDisconnected:: " + result);    	
    }
    	
    public void OnTGGPGRoomPeerStatusDeclined(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusDeclined:: " + result);    	
    }
    
    public void OnTGGPGRoomPeerStatusInvited(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusInvited:: " + result);    	
    }
    
    public void OnTGGPGRoomPeerStatusJoined(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusJoined:: " + result); 
    	
    }
    
    public void OnTGGPGRoomPeerStatusLeft(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomPeerStatusLeft:: " + result);   	
    }
    
    public void OnTGGPGRoomAutoMatching(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomAutoMatching:: " + result);    	
    }
    public void OnTGGPGRoomConnecting(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomConnecting:: " + result);    	
    }
    
    public void OnTGGPGDebugMessage(string result)
    {
    	UpdateDebugMessageList("OnTGGPGDebugMessage:: " + result);          	
    }
    
    /// <summary>
    /// The invitation string is shown as the requester's name in the incoming request panel, which
    /// then plays its slide-in animation.
    /// </summary>
    public void OnTGGPGGotInvitation(string result)
    {
    	UpdateDebugMessageList("OnTGGPGGotInvitation:: " + result);     	
    	
    	m_incomingGameRequestDisplay.GetComponent<IncomingGameRequestDisplayController>().m_name.text = result;    	
    	m_incomingGameRequestDisplay.animation.Play("IncomingGameAnimation");
    }
    
    public void OnTGGPGGotInvitationCancelled(string result)
    {
    	UpdateDebugMessageList("OnTGGPGGotInvitationCancelled:: " + result); 
        m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");    	    	
    }
}
