/*
 * Shows why a multiplayer match ended without a result, and handles taps on its buttons. Start
 * reads the stored opponent duration and the opponent-left flag once, then picks one of two
 * two-line captions. Each frame, Update turns the first touch, or the left mouse button off
 * mobile, into press, release or cancel calls. A press marks the hit button. A release runs that
 * button's action if it is marked pressed, and every release or cancel then clears all buttons
 * tagged "Button".
 */
using UnityEngine;
using PreviewLabs;

public class MultiPlayerConnectionProblemScreenController : MonoBehaviour
{	
	public TextMesh m_levelTM;
	public TextMesh m_completedTM;
	
	// Use this for initialization
	void Start ()
	{
		float myScore = PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0.0f);
		float opponentScore = PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f);
		
		// A negative opponent duration or a set opponent-left flag means the other player quit.
		// When neither key is stored, the defaults are 0 and false, so the screen blames the
		// network instead.
		if((opponentScore < 0) ||
		PreviewLabs.PlayerPrefs.GetBool("OpponentLeft", false) == true)
		{
			m_levelTM.text = "Opponent";
			m_completedTM.text = "Left Game";
		}
		else
		{
			m_levelTM.text = "Looks like";
			m_completedTM.text = "Network Disconnected";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		HandleTouchActions();
	}
	
	void HandleTouchActions()
	{
		// Only the first touch is read, and its phase can match at most one of the three checks
		// below in a frame.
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
	
	void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position); 	
		RaycastHit hit;
		
		// Rays reach 1000 units, and only an object tagged "Button" is marked as pressed.
		if (Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
	        {
    	        ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				buttonState.TouchDown();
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
				Debug.Log("Tapped On Button");
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				// A release triggers an action only while the hit button reports m_bPressed.
				if(buttonState.m_bPressed)
				{
		            if(hit.transform.name == "MenuButton")
		            {
			            AdsPlugin.Instance.ShowInterstitial();
						
						// The Menu path returns right after loading, so it skips the button reset
						// loop at the end.
						Application.LoadLevel("Menu");
						return;
		            }
			        else if(hit.transform.name == "RateButton")
			        {
			            Utilities.GotoRating();
			        }
		            else if(hit.transform.name == "ReplayButton")
			        {
						// The stored level is written back, so when no level was saved, the
						// default 1 is stored before GamePlay loads.
						int selectedLevel = PreviewLabs.PlayerPrefs.GetInt("selectedlevel", 1);
						PreviewLabs.PlayerPrefs.SetInt("selectedlevel", selectedLevel);
						Application.LoadLevel("GamePlay");
			        }	
		            else if(hit.transform.name == "ShareButton")
			        {
						Utilities.Share("I won a game in Roll Me against an online opponent ");
			        }
		            else if(hit.transform.name == "NewOpponentButton")
			        {
						Application.LoadLevel("MultiPlayerConnection");
			        }
		            else if(hit.transform.name == "ChallengeAgainButton")
			        {
						// The multiplayer flag is set and flushed to storage before GamePlay
						// loads.
						PreviewLabs.PlayerPrefs.SetBool("MultiPlayerGame", true);
						PreviewLabs.PlayerPrefs.Flush();
						
						Application.LoadLevel("GamePlay");
			        }					
				}
	        }			
		}	
			
		// Every release, on a button or not, clears the pressed state of each tagged button that
		// has a ButtonState.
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
		// A cancelled touch never runs an action; it only clears every button's pressed state.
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
};
