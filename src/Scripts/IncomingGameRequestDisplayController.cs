/*
 * Lets the player accept an incoming game request by touching its display: a press whose raycast
 * hits an IncomingGameRequestDisplay-tagged object calls PlayWithNewIncomingRequest on every
 * controller found among five tagged ones. Release and cancel do nothing, so the action fires on
 * the press itself.
 */
using UnityEngine;

//IncomingGameRequestDisplayController
public class IncomingGameRequestDisplayController : MonoBehaviour {
	
	public TextMesh m_name;
    
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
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
		// Ray range is capped at 1000 units, and a hit on anything not tagged as the display is
		// ignored.
		if(Physics.Raycast (ray, out hit, 1000))
		{
			if(hit.transform.tag == "IncomingGameRequestDisplay")
			{
				// Each controller is optional: one whose tag is not found is skipped, and several
				// can be notified by one press, in the order menu, game, multiplayer connection,
				// package level, levels.
				GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
				if(menuController != null)
				{
					menuController.GetComponent<MenuController>().PlayWithNewIncomingRequest();
				}
				GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
				if(gameController != null)
				{
					gameController.GetComponent<GameController>().PlayWithNewIncomingRequest();
				}
				GameObject multiPlayerConnectionController = GameObject.FindGameObjectWithTag("MultiPlayerConnectionController");
				if(multiPlayerConnectionController != null)
				{
					multiPlayerConnectionController.GetComponent<MultiPlayerConnectionController>().PlayWithNewIncomingRequest();
				}
				GameObject packageLevelController = GameObject.FindGameObjectWithTag("PackageLevelController");
				if(packageLevelController != null)
				{
					packageLevelController.GetComponent<PackageLevelController>().PlayWithNewIncomingRequest();
				}
				GameObject levelsController = GameObject.FindGameObjectWithTag("LevelsController");
				if(levelsController != null)
				{
					levelsController.GetComponent<LevelsController>().PlayWithNewIncomingRequest();
				}
			}
		}		
	}

	/// <summary>
	/// Empty: a release has no effect on this display.
	/// </summary>
	void TouchUpAt(Vector3 position)
	{
	}
	
	void TouchCanceled(Vector3 position)
	{
	}
}
