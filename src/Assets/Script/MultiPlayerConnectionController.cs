/*
 * Runs the multiplayer connection screen. On enable it registers itself by name with the
 * multiplayer service and either accepts an invitation flagged from gameplay or starts a sign-in.
 * The sign-in callback shows or hides the matchmaking buttons. Button releases start a quick
 * match, invite players, show invites or retry sign-in, and each of these except sign-in requires
 * the player to be signed in. A connected room id is stored in PlayerPrefs before GamePlay loads,
 * and incoming invitation banners hide themselves after 5 seconds unless acted on.
 */
using UnityEngine;
using System.Collections;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MultiPlayerConnectionController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;

	public TextMesh m_statusTM;		
	public TextMesh m_debugMessageTM;	
	
	public GameObject m_autoMatchButton;
	public GameObject m_inviteFreindButton;	
	public GameObject m_invitationsButton;	
	
	public GameObject m_signInButton;	
	public GameObject m_incomingGameRequestDisplay;

	/// <summary>
	/// Room ids reported connected and not yet reported disconnected; each id is added on connect
	/// and its first match removed on disconnect.
	/// </summary>
	ArrayList m_roomsConnected = new ArrayList();

	void Start () 
	{
		// The screen is kept awake while the player waits for matchmaking.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// All action buttons start hidden; OnGPGSignedIn decides which ones to show.
		m_signInButton.SetActive(false);			
		m_autoMatchButton.SetActive(false);
		m_inviteFreindButton.SetActive(false);
		m_invitationsButton.SetActive(false);			
	}
	
	void Update () 
	{
		// Back or Menu keys leave for the main menu before any touch is handled.
		if ( (Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyDown(KeyCode.Menu)) )
		{
			BackAction();
			return;
		}
		HandleTouchActions();	
	}

	void OnEnable()
	{
		// Registers this object's name as the callback target. Every path that leaves this screen
		// resets it to an empty string first.
		MPServices.Instance.SetDelegateClass(name);
		
		// A one-shot flag set before reaching this screen: it is cleared and flushed before
		// accepting, so a later visit signs in normally.
		if(PlayerPrefs.GetBool("AccceptNewRequestFromGamePlay",false))
		{
			m_statusTM.text = "Accepting Invitation";
			PlayerPrefs.SetBool("AccceptNewRequestFromGamePlay",false);
			PlayerPrefs.Flush();
			MPServices.Instance.AcceptWithNewInvite();
		}
		else
		{
			m_statusTM.text = "Trying to Sign In";
			MPServices.Instance.SignIn();
		}

		
	}

	/// <summary>
	/// Clears the callback target before loading Menu, so service callbacks do not go to this
	/// screen once it is gone.
	/// </summary>
	void BackAction()
	{
		MPServices.Instance.SetDelegateClass(string.Empty);		
		Application.LoadLevel("Menu");		
	}
		
	/// <summary>
	/// Only touch 0 is read on mobile; on other platforms mouse button 0 acts as the touch.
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
	/// Raycasts up to 1000 units and marks a hit Button as pressed, playing the click sound when
	/// sound is on.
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
	/// The action runs only if the released button was pressed by TouchDownAt. After that, every
	/// Button-tagged object is released, whatever was hit.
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
   					if (hit.transform.name == "BackButton")	
	   				{
	   					BackAction();
	   				}	   						
					else if(hit.transform.name == "AutoMatchButton")
					{	
						// Quick match, invite and show-invites do nothing unless signed in. The
						// 1,1 arguments are passed unchanged to the service.
						if(MPServices.Instance.IsSignedIn())
						{
							MPServices.Instance.StartQuickMatch(1,1);
						}
					}
					else if(hit.transform.name == "InviteButton")
					{	
						if(MPServices.Instance.IsSignedIn())
						{
							MPServices.Instance.InvitePlayers(1,1);

						}
					}					
					else if(hit.transform.name == "ShowInvitesButton")
					{	
						if(MPServices.Instance.IsSignedIn())
						{
							MPServices.Instance.ShowInvites();
						}
						
					}
						
					else if(hit.transform.name == "SignInButton")
					{							
						MPServices.Instance.SignIn();
						
					}
   				}
   			}   			   			
   		}
		   		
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
	/// A cancelled touch only releases all buttons.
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
	/// Accepting also cancels the pending auto-hide, so RemoveIncomingRequestDisplay does not play
	/// the reverse animation a second time.
	/// </summary>
	public void PlayWithNewIncomingRequest()
    {            
    	MPServices.Instance.AcceptWithNewInvite();            
    	CancelInvoke("RemoveIncomingRequestDisplay");
        m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
    }	
    
    /// <summary>
    /// Appends only while the debug text mesh is active.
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
    	// Only the exact string SUCCESS counts as signed in and shows the three matchmaking
    	// buttons. Any other result shows only the sign-in button for a retry.
    	if(result == "SUCCESS")
    	{
			m_statusTM.text = "Choose Opponent";    								
        	m_signInButton.SetActive(false);
        	m_autoMatchButton.SetActive(true);            			
			m_inviteFreindButton.SetActive(true);
			m_invitationsButton.SetActive(true);	  
			
			UpdateDebugMessageList("IsSignedIn(): " +  MPServices.Instance.IsSignedIn());     					    		
    	}
    	else
    	{
			m_statusTM.text = "Sign In Failed";    		
        	m_signInButton.SetActive(true);
        	m_autoMatchButton.SetActive(false);            			
			m_inviteFreindButton.SetActive(false);
			m_invitationsButton.SetActive(false);	      				    		
    	}    	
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
    	// An empty room id is ignored. Otherwise the id is recorded, the multiplayer flags are
    	// stored and flushed with game number 0, and GamePlay loads at once.
    	if(result.Length > 0)
    	{
    		m_roomsConnected.Add(result);
    		
			PlayerPrefs.SetBool("MultiPlayerGame",true);
			PlayerPrefs.SetString("MultiPlayerRoomId",result);
			PlayerPrefs.SetInt("GameNumber",0);
			PlayerPrefs.SetBool("OpponentLeft",false);	
			PlayerPrefs.Flush();
			
	      	MPServices.Instance.SetDelegateClass(string.Empty);						    		  		
			Application.LoadLevel("GamePlay");
    	}     	
    }

    public void OnTGGPGRoomStatusDisconnected(string result)
    {
    	UpdateDebugMessageList("OnTGGPGRoomStatusDisconnected:: " + result);  		    
    	// Removes only the first matching id; an unknown id leaves the list unchanged.
    	for(int i = 0 ; i < m_roomsConnected.Count ; i++ )
    	{
    		if((string)m_roomsConnected[i] == result)
			{
				m_roomsConnected.RemoveAt(i);
				break;
			}    			
    	}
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
    
    public void OnTGGPGGotInvitation(string result)
    {
    	UpdateDebugMessageList("OnTGGPGGotInvitation:: " + result);     	
    	ShowIncomingRequestDisplay(result);
    }
    
    public void OnTGGPGGotInvitationCancelled(string result)
    {
    	UpdateDebugMessageList("OnTGGPGGotInvitationCancelled:: " + result); 
    	// Cancelling an invitation also drops the pending auto-hide before hiding the panel.
    	CancelInvoke("RemoveIncomingRequestDisplay");
        m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");    	    	
    }
    
    /// <summary>
    /// Rewinds and replays the slide-in animation so a second invitation restarts it. The earlier
    /// 5-second hide timer is cancelled and a new one is scheduled.
    /// </summary>
    private void ShowIncomingRequestDisplay(string username)
    {    	
    	m_incomingGameRequestDisplay.GetComponent<IncomingGameRequestDisplayController>().m_name.text = username;
    	m_incomingGameRequestDisplay.animation.Rewind();
    	m_incomingGameRequestDisplay.animation.Play("IncomingGameAnimation");
    	CancelInvoke("RemoveIncomingRequestDisplay");
    	Invoke("RemoveIncomingRequestDisplay",5);
    }
    
    /// <summary>
    /// Runs from the 5-second Invoke and slides the panel back out.
    /// </summary>
    private void RemoveIncomingRequestDisplay()
    {        
        m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
    }

}
