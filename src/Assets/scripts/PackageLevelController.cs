/*
 * Runs the difficulty pack selection screen and listens for multiplayer events while it is shown.
 * OnEnable registers this object's name with MPServices, and every path that leaves the scene
 * clears that registration first. Taps follow the press, release and reset flow: pack buttons
 * store the chosen pack number and open level selection. Back, or the hardware Escape or Menu key,
 * returns to the menu. A connected room starts a multiplayer game, and invitation events slide the
 * incoming-request panel in or out.
 */
using UnityEngine;
using PreviewLabs;

public class PackageLevelController : MonoBehaviour
{
	public AudioClip m_buttonAudioClip;
	public GameObject m_incomingGameRequestDisplay;
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	void OnEnable()
	{	
		// Registration runs on every enable and passes the GameObject's name rather than a
		// reference; passing string.Empty elsewhere clears it.
		MPServices.Instance.SetDelegateClass(this.name);
	}
	
	void BackAction()
    {
		// Cleared before the scene changes, as on every exit path of this class.
		MPServices.Instance.SetDelegateClass(string.Empty);
		
		Application.LoadLevel("Menu");
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // On Android, the back button arrives as Escape. The return skips touch handling for this
	    // frame, since the scene is about to change.
	    if(Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
		    BackAction();
	        return;		
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions()
	{
		if(Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.WP8Player)
		{
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(0).position);
				}	
			}
			
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(0).position);
				}	
			}	
			
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Canceled)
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

	// Touches	
	void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position); 	
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
	        {
    	        ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				buttonState.TouchDown();
				
				// The click sound plays at the camera's z depth, and only when sound is enabled.
				if(SoundManager.IsSoundEnabled())
				{
					AudioSource.PlayClipAtPoint (m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				}				
			}
		}	
	}
	
	void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position); 
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
	        {
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				// A release acts only on a button whose m_bPressed flag is set.
				if(buttonState.m_bPressed)
				{
					if(hit.transform.name == "BackButton")
		            {
						BackAction();
		            }
		            else if(hit.transform.name == "BeginnerButton")
			        {
						// Pack buttons map to LevelsPack values: Beginner 1, Medium 2, Hard 3,
						// Advanced 4 and OutOfBox 5. Each value is flushed before LevelSelection
						// loads.
						MPServices.Instance.SetDelegateClass(string.Empty);
						
						PreviewLabs.PlayerPrefs.SetInt("LevelsPack", 1);
						PreviewLabs.PlayerPrefs.Flush ();
						
		                Application.LoadLevel("LevelSelection");
			        }
		            else if(hit.transform.name == "MediumButton")
			        {
						MPServices.Instance.SetDelegateClass(string.Empty);
						PreviewLabs.PlayerPrefs.SetInt("LevelsPack", 2);
						PreviewLabs.PlayerPrefs.Flush ();
						
		                Application.LoadLevel("LevelSelection");
			        }	
		            else if(hit.transform.name == "HardButton")
			        {
						MPServices.Instance.SetDelegateClass(string.Empty);
						PreviewLabs.PlayerPrefs.SetInt("LevelsPack", 3);
						PreviewLabs.PlayerPrefs.Flush ();
						
		                Application.LoadLevel("LevelSelection");
			        }
		            else if(hit.transform.name == "AdvancedButton")
			        {
						MPServices.Instance.SetDelegateClass(string.Empty);
						PreviewLabs.PlayerPrefs.SetInt("LevelsPack", 4);
						PreviewLabs.PlayerPrefs.Flush ();
						
		                Application.LoadLevel("LevelSelection");
			        }					
		            else if(hit.transform.name == "OutOfBoxButton")
			        {
						MPServices.Instance.SetDelegateClass(string.Empty);
						PreviewLabs.PlayerPrefs.SetInt("LevelsPack", 5);
						PreviewLabs.PlayerPrefs.Flush ();
						
		                Application.LoadLevel("LevelSelection");
			        }					
				}
	        }			
		}	
			
		// Every release, on a button or not, clears the pressed state of all tagged buttons with a
		// ButtonState.
		GameObject[] objectsWithButtonTag = GameObject.FindGameObjectsWithTag("Button");
	
		for(int i = 0; i < objectsWithButtonTag.Length; i++)
		{
		    ButtonState buttonState = objectsWithButtonTag[i].GetComponent<ButtonState>();
			if(buttonState != null)
			{
        	   buttonState.TouchUp();
			}
		}		
	}
		
	void TouchCanceled(Vector3 position)
	{
		// Cancels run no action and only clear pressed states.
		GameObject[] objectsWithButtonTag = GameObject.FindGameObjectsWithTag("Button");
	
		for(int i = 0; i < objectsWithButtonTag.Length; i++)
		{
		    ButtonState buttonState = objectsWithButtonTag[i].GetComponent<ButtonState>();
			if(buttonState != null)
			{
        	   buttonState.TouchUp();
			}
		}		
	}
	
	public void PlayWithNewIncomingRequest()
	{
		// Accepts through MPServices and plays the panel's reverse animation to hide it.
		MPServices.Instance.AcceptWithNewInvite();
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}

	
	
    // Debugging functions
	void UpdateDebugMessageList(string message)
	{
	}
	
	// Interface between the delegagte plugin and game
	public void OnGPGSignedIn(string result)
	{
		UpdateDebugMessageList("OnGPGSignedIn:: " + result);
		if(result == "SUCCESS")
		{
		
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
		
		// A non-empty result is stored as the room id; an empty one leaves the screen as it is.
		if(result.Length > 0)
		{
        	// The stored values start a fresh match: multiplayer on, game number 0 and
        	// opponent-left cleared, all flushed before GamePlay loads.
        	PreviewLabs.PlayerPrefs.SetBool("MultiPlayerGame", true);
			PreviewLabs.PlayerPrefs.SetString("MultiPlayerRoomId", result);
			
			PreviewLabs.PlayerPrefs.SetInt("GameNumber", 0);
			PreviewLabs.PlayerPrefs.SetBool("OpponentLeft", false);
			PreviewLabs.PlayerPrefs.Flush ();
			
			// The receiver is cleared before leaving the scene, as on every other exit path.
			MPServices.Instance.SetDelegateClass(string.Empty);
					
			Application.LoadLevel("GamePlay");	
		}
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
	
	public void OnTGGPGGotInvitation(string result)
	{
		UpdateDebugMessageList("OnTGGPGGotInvitation:: " + result);
		// The invitation result text is shown as the name on the incoming-request panel before the
		// panel animates in.
		m_incomingGameRequestDisplay.GetComponent<IncomingGameRequestDisplayController>().m_name.text = result;
		m_incomingGameRequestDisplay.animation.Play("IncomingGameAnimation");
	}
	
	public void OnTGGPGGotInvitationCancelled(string result)
	{
		UpdateDebugMessageList("OnTGGPGGotInvitationCancelled:: " + result);
		
		// Plays the reverse animation to take the panel away.
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}	
}
