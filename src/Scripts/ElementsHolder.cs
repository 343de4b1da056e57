using UnityEngine;
using System.Collections;

public class ElementsHolder : MonoBehaviour {

	public GameObject[] m_prefabs4x4;
	public GameObject[] m_prefabs5x5;
	public GameObject[] m_prefabs6x6;
	public GameObject[] m_prefabs7x7;
	
	private ArrayList m_elements = new ArrayList();
	
	private bool m_bEnableDirSpheres = false;
	private bool m_bMouseTracking = false;
	private bool m_bMoveElements = false;
	
	private bool m_bMoveIndividualElement = false;
	private Vector3 m_tileOriginalPos = Vector3.zero;
	private GameObject m_movingindividualElement = null;
	
	private Vector3 m_previousPos = Vector3.zero;
	
	// Use this for initialization
	void Start () {
	}
	
	/**
		This functions disables the visibility of the direction spheres, which are the children
		tagged "DirSphere".
		*/
	private void DisableSphereChilds(GameObject go)
	{
		// When direction spheres are enabled, the children are left as they are.
		if(m_bEnableDirSpheres == false)
		{
			// First off disable the direction spheres
			Transform[] ts = go.GetComponentsInChildren<Transform>();
	        foreach (Transform t in ts) 
			{
				GameObject child = t.gameObject;
				// GetComponentsInChildren also returns the root, so the tile itself is hidden too
				// if it carries this tag.
				if(child.tag == "DirSphere")
				{
					child.renderer.enabled = false;
				}
			}
		}
	}
	
	/**
	    This function creates the element holder objects and set it's position into the level.
		It also enables or disables the direction spheres on the tiles.
	 */
	public void Initialize(bool bEnableDirSpheres)
	{
		m_bEnableDirSpheres = bEnableDirSpheres;
		
		// Tiles are laid out left to right, 1.6 apart. With four prefabs they sit at x = -2.0,
		// -0.4, 1.2 and 2.8.
		float x = -2.0f;
		for(int j=0; j < m_prefabs4x4.Length; j++)
		{
			// Raised by 0.1 and pushed 0.3 forward in z. The z offset keeps these tiles above the
			// holder's z, which TouchDownAt requires before a tile can be picked.
			Vector3 pos = new Vector3(x, transform.position.y + 0.1f, transform.position.z + 0.3f);
			GameObject go = (GameObject)Instantiate(m_prefabs4x4[j], pos, m_prefabs4x4[j].transform.rotation);
			go.GetComponent<Tile>().m_bHolderElement = true;
			go.transform.parent = this.transform;
			
			DisableSphereChilds(go);

			m_elements.Add(go);
			
			x += 1.6f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		HandleTouchActions();
	}
	
	/**
	    This function is called every frame and contains the basic code to track down the mouse or touch down events to the correct places.
		Many of these handler pickup more than one type of events but then pass processing to the other environments event handlers.  It
		therefore doesn't matter whether we are on mobile or desktop this function will workout what needs to be done and call the
		corresponding functions.
	 */
	private void HandleTouchActions()
	{
		// Capture input for mobile platform
		if(Application.platform == RuntimePlatform.Android ||
   			Application.platform == RuntimePlatform.IPhonePlayer ||
   			Application.platform == RuntimePlatform.WP8Player
   			)
		{
		    // Only the first touch is read; other fingers are ignored.
		    if ( Input.touchCount > 0 ) 
		    {
		        if ( Input.GetTouch(0).phase == TouchPhase.Began) 
		        {
					TouchDownAt(Input.GetTouch(0).position);
		        } 
				else if(Input.GetTouch(0).phase == TouchPhase.Moved)
	        	{
					TouchMovedAt(Input.GetTouch(0).position);
	        	}
		        else if(Input.GetTouch(0).phase == TouchPhase.Ended)
		        {
					TouchUpAt(Input.GetTouch(0).position);
		        }
		        else if(Input.GetTouch(0).phase == TouchPhase.Canceled)
		        {
					TouchCanceled(Input.GetTouch(0).position);
		        }
		    }
		}
		else
		{
			// Handle Desktop input 
	        if ( Input.GetMouseButtonDown(0) && m_bMouseTracking == false)
	        {
				TouchDownAt(Input.mousePosition);
				m_bMouseTracking = true;
	        } 
			else if(Input.GetMouseButtonUp(0))
	        {
				TouchUpAt(Input.mousePosition);
				m_bMouseTracking = false;
	        }
			else if(m_bMouseTracking == true)
			{
				// Runs every frame while the button is held, even if the mouse does not move.
				TouchMovedAt(Input.mousePosition);
			}
		}
	}
	
	/**
	    This function is typically called by HandleTouchActions.  The parameter position passed into this function is in
		screen coordinates.  If the mouse is over the element holder or one of its tiles then the function starts moving
		them.
	 */
	private void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f))
        { 
			if(hit.transform.tag == "ElementHolder")
			{
				m_bMoveElements = true;
				// The hit point is the starting reference, so the first move's delta is measured
				// from where the press landed.
				m_previousPos = hit.point;
			}
			else if(hit.transform.tag == "Tile")
			{
				// Tiles at or behind the holder's z cannot be picked up here.
				if(hit.transform.position.z > transform.position.z)
				{
					m_previousPos = hit.point;
					m_movingindividualElement = hit.transform.gameObject;
					m_tileOriginalPos = m_movingindividualElement.transform.position;
				}
			}
		}
	}
	
	/**
	    This function is activated when the mouse is being moved across the screen, if the initial mouse down event has
		been on top of any element holder tiles then they will all follow the mouse across the screen with the size of the
		tile being scaled to world coordinates.  If it was a mouse down event on a new tile the tile will be moved.  If it
		makes it past the element holder into the area where we play, then we create a new tile, move the original back
		to it's initial position for the touch down event.  This allows the player to be able to create more than one tile.
	 */
	private void TouchMovedAt(Vector3 position)
	{
		// Move the item holder item (if m_bMoveElements is true)
		if(m_bMoveElements == true)
		{
			Vector3 finalPos = Camera.main.ScreenToWorldPoint(position);
			// The whole strip slides along x only; y and z changes of the pointer are discarded.
			Vector3 trans = new Vector3(finalPos.x - m_previousPos.x, 0.0f, 0.0f);
			for(int x=0; x < m_elements.Count; x++)
			{
				GameObject go = (GameObject)m_elements[x];
				go.transform.Translate(trans, Space.World);
			}
			
			m_previousPos = finalPos;
		}
		else if(m_movingindividualElement != null)
		{
			Vector3 finalPos = Camera.main.ScreenToWorldPoint(position);
			// A single tile follows the pointer in x and z; its height stays fixed.
			Vector3 trans = new Vector3(finalPos.x - m_previousPos.x, 0.0f, finalPos.z - m_previousPos.z);
			m_movingindividualElement.transform.Translate(trans, Space.World);
			m_previousPos = finalPos;
			
			// Once the drag reaches z <= 3.3, a tile is spawned, this holder tile snaps back and
			// the drag ends. A single drag therefore spawns at most one tile.
			if(finalPos.z <= 3.3f)
			{
				// Must run before the reset below, because it reads the tile's current position.
				CreateNewTile();
				m_movingindividualElement.transform.position = m_tileOriginalPos;
				m_movingindividualElement = null;
			}
		}
	}
	
	/* 	This function releases any previously touched items allowing the game controller the opportunity to process a level
		start from a previously selected button.  The game level is only regenerated when there has been a touch up event
		over a button.
	 */
	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f))
        {
		}
		
		m_bMoveElements = false;
		
		// A released holder tile always returns to its slot; only tiles spawned by CreateNewTile
		// stay in play.
		if(m_movingindividualElement != null)
		{
			m_movingindividualElement.transform.position = m_tileOriginalPos;
			m_movingindividualElement = null;
		}
		
		// Handle Button Touch Ups - only area we can respond to buttons as we might have dragged from the menu
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        for(int x=0; x < buttons.Length; x++)
        {
			GameObject button = buttons[x];
			ButtonState state = button.GetComponent<ButtonState>();
			if(state != null)
			{
				state.TouchUp();
			}
		}
	}
	
	/* This function is called if the OS cancels the touch event, this more often than not is because you have gone beyond
	   the screen it's sent a touch up command to the OS (normal scenario) but some apps might cancel the game.	
	 */
	private void TouchCanceled(Vector3 position)
	{
		// Handle Button Touch Ups - only area we can respond to buttons as we might have dragged from the menu
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        for(int x=0; x < buttons.Length; x++)
        {
			GameObject button = buttons[x];
			ButtonState state = button.GetComponent<ButtonState>();
			if(state != null)
			{
				state.TouchUp();
			}
		}
		
				
		m_bMoveElements = false;
		
		if(m_movingindividualElement != null)
		{
			m_movingindividualElement.transform.position = m_tileOriginalPos;
			m_movingindividualElement = null;
		}
	}
	
	/* Function CreateNewTile is called when one of the element holder tiles has been dragged into the play area, we
	   call the game controller to instantiante the new tile based on the type and position of our element holder tile.
	 */
	private void CreateNewTile()
	{
		if(m_movingindividualElement != null)
		{
			// Needs an object tagged "GameController" that has a GameController component.
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			GameController c = gameController.GetComponent<GameController>();
			c.CreateNewTileFromElementsHolder(m_movingindividualElement.GetComponent<Tile>().m_type, 
				m_movingindividualElement.transform.position);
		}
	}
}
