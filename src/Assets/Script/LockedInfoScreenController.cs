/*
 * Closes an information overlay when Escape is pressed or when a tap or click is released
 * anywhere. In both cases it finds the object tagged LevelsController, asks it to continue from
 * its paused state, and then destroys itself.
 */
using UnityEngine;

public class LockedInfoScreenController : MonoBehaviour {
	
	void Start () {
	
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject.FindGameObjectWithTag("LevelsController").GetComponent<LevelsController>().ContinueFromPausedState();
			DestroyObject(gameObject);
		}
		HandleTouchActions();	
	}
	
	/// <summary>
	/// On touch platforms only the first touch is read, and its phase decides which handler runs.
	/// Elsewhere the left mouse button stands in for the touch.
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
		
	void TouchDownAt(Vector3 position)
    {		
	}
	
	/// <summary>
	/// Any release closes the overlay wherever it lands, because no raycast is done here; the
	/// levels controller is looked up by tag on every call.
	/// </summary>
	void TouchUpAt(Vector3 position)
    {
    	GameObject levelsControllerObject = GameObject.FindGameObjectWithTag("LevelsController");
        levelsControllerObject.GetComponent<LevelsController>().ContinueFromPausedState();
        DestroyObject(gameObject);
	}
	
	void TouchCanceled(Vector3 position)
    {
	}
}
