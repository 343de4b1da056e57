/*
 * Handles the buttons of a level-complete panel: presses are raycast to mark the hit ButtonState
 * and play a click when sound is on. A release on an already-pressed MenuButton or ReplayButton
 * loads the Menu or GamePlay scene. Any other release clears the pressed state of every
 * Button-tagged object.
 */
using UnityEngine;

//LevelCompleted
public class LevelCompleted : MonoBehaviour
{
	public AudioClip m_buttonAudioClip;
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
		// Escape is consumed without action; the early return only skips touch handling for this
		// frame.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
	    HandleTouchActions();
    }
	
	void HandleTouchActions()
	{
		// Only the first touch is read on mobile; other platforms use mouse button 0.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
		{
		    if( Input.touchCount > 0 )
		    {
		       if( Input.GetTouch(0).phase == TouchPhase.Began )
			   {
					TouchDownAt(Input.GetTouch(0).position);
			   }
		    }
		    if( Input.touchCount > 0 )
		    {
		       if( Input.GetTouch(0).phase == TouchPhase.Ended )
			   {
					TouchUpAt(Input.GetTouch(0).position);
			   }
		    }
		    if( Input.touchCount > 0 )
		    {
		       if( Input.GetTouch(0).phase == TouchPhase.Canceled )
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
		if(Physics.Raycast (ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
			{
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				bs.TouchDown();
				
				// Play Button Sound
				if (SoundManager.IsSoundEnabled())
				{
					// The clip is placed at the main camera's z so it plays at the camera's depth.
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				}
			}
		}		
	}

	void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if(Physics.Raycast (ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
			{
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				// Acting only when m_bPressed is set means the press must have started on this
				// same button.
				if(bs.m_bPressed)
				{
					if(hit.transform.name == "MenuButton")
					{
						Application.LoadLevel("Menu");
						return;
					}
					else if(hit.transform.name == "ReplayButton")
					{
						Application.LoadLevel("GamePlay");
						return;
					}
				}
			}
		}
		
		{
		// Reached when no scene load happened, including releases that hit nothing.
		GameObject [] buttons = GameObject.FindGameObjectsWithTag("Button");
		foreach(GameObject obj in buttons)
		{
			ButtonState bs1 = obj.GetComponent<ButtonState>();
			if(bs1 != null)
			{
				bs1.TouchUp();
			}
		}
		}
	}
	
	void TouchCanceled(Vector3 position)
	{
		{
		GameObject [] buttons = GameObject.FindGameObjectsWithTag("Button");
		foreach(GameObject obj in buttons)
		{
			ButtonState bs1 = obj.GetComponent<ButtonState>();
			if(bs1 != null)
			{
				bs1.TouchUp();
			}
		}
		}
	}
}
