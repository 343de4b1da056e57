/*
 * Runs one puzzle scene in which tiles sit on a square grid and a rigidbody ball follows a chain
 * of sphere markers laid across connected tiles, in either a play mode or a level-creation mode
 * chosen by m_bCreateLevel. In play mode, Start loads a level text asset, LoadLevel snaps each
 * tile onto the matching cell of the dummy grid, PositionPlayer seeds the route, and
 * UpdatePlayerPath walks tile exits to fill m_directionalSpheres. Update then steers the ball
 * sphere by sphere until it reaches the end sphere (completed) or runs out of spheres (failed).
 * Swipes slide one tile into a free neighbouring cell and rebuild the route; in creation mode
 * tiles are dragged in and the stage-2 slides are saved in the same text format. A multiplayer
 * branch exchanges pings, a random number and completion times, and keeps the results in
 * PlayerPrefs keys that the next scene load reads back.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GameController : MonoBehaviour, LevelInfo
{
	public AudioClip m_buttonAudioClip;
	public AudioClip m_AlarmAudioClip;
	
	public GameObject   m_ratingScreenPrefab;
	public GameObject   m_pauseScreenPrefab;
	
	/// <summary>
	/// Set in the inspector: true runs the level editor (drag tiles, record slides, save), false
	/// runs normal play. Start shows or hides m_levelCreationOnly and m_gamePlayOnly from this
	/// flag.
	/// </summary>
	public bool		    m_bCreateLevel = false;
	/// <summary>
	/// Starts true so Update does nothing until Start has decided whether a help screen is showing;
	/// pausing also makes SetPlayerVelocity hold the ball still.
	/// </summary>
	private bool	    m_bPause = true;
	/// <summary>
	/// Level pack 1 to 4 picks the grid size (4x4 up to 7x7) and the prefab array; LoadLevel also
	/// accepts 5 as a folder name.
	/// </summary>
	private int	       m_levelsPack = 1;
	/// <summary>
	/// Used only with a mouse: true between button-down and button-up, so TouchMovedAt is sent
	/// every frame while the button is held.
	/// </summary>
	private bool		 m_bMouseTracking = false;
	/// <summary>
	/// Set once by ShowLevelCompleted, ShowLevelFailed or ShowConnectionProblemScreen; each of them
	/// returns at once when it is already set, so only one end screen appears, and Update stops
	/// running game logic.
	/// </summary>
	private bool		 m_bGameOver = false;
	private int	       m_CurrentLevel = 1;
	/// <summary>
	/// Side of the largest grid; m_matrix is always 7x7 whatever pack is loaded.
	/// </summary>
	private const int   m_matrixSize = 7;
	
	public GameObject   m_LevelCompletedScreen;
	public GameObject   m_LevelFailedScreen;
	
	public TextMesh 	m_LevelText;
	
	public TextMesh     m_LevelTextShadow;
	
	public TextMesh	  m_debugMessageTM;
	
	
	public GameObject   m_multiPlayerLevelCompletedPrefab;
	public GameObject   m_multiPlayerConnectionProblemPrefab;
	public TextMesh	  m_pleaseWaitTM;
	public GameObject   m_incomingGameRequestDisplay;
	public GameObject m_multiPlayerIcons;
	
	public GameObject   m_helpPrefab;
	
	// Puzzle Editing
	public GameObject[] m_prefabs4x4;
	/// <summary>
	/// Each prefab array is read by index in Start: 0 is the empty tile, 1 to 10 movable tiles, 11
	/// to 16 non-movable tiles, 17 to 20 start tiles, 21 to 24 end tiles, and for the 4x4 pack 25
	/// is the dummy grid cell, so each array needs at least 25 entries (26 for 4x4).
	/// </summary>
	public GameObject[] m_prefabs5x5;
	public GameObject[] m_prefabs6x6;
	public GameObject[] m_prefabs7x7;

	public GameObject 	m_tileContainer;
	public GameObject 	m_player;
	
	public GameObject   m_elementHolder4LevelCreation;
	
	public TextMesh 	m_stageCreationTM;
	public GameObject[] m_levelCreationOnly;
	public GameObject[] m_gamePlayOnly;
	public GameObject   m_stageCreation1Button;
	public GameObject   m_stageCreation2Button;
	public GameObject   m_stageCreation3Button;
	
	public Material     m_whiteMaterial;
	public Material     m_greenMaterial;
	
	// debug options
	public bool   	  m_bEnableDirSpheres = false;
	
	public TextMesh     m_AutoplayTM;
	
	// Control the speed of the player
	public TextMesh     m_timeoutTM;
	
	public TextMesh     m_timeoutShadowTM;
	
	public GameObject   m_Alarm;
	
	public AudioClip   m_slideAudioClip;
	public AudioClip   m_levelCompletedAudioClip;
	public AudioClip   m_levelFailedAudioClip;
	public AudioClip   m_dropAudioClip;
	public AudioClip m_autoCompleteStartedAudioClip;
	
	// Multi player state
	private bool        m_bMultiPlayerMode = false;
	/// <summary>
	/// Drawn once per game in StartMultiPlayerGameMessaging and sent to the opponent; only the side
	/// whose number is strictly larger chooses and announces the level.
	/// </summary>
	private int         m_multiPlayerGameRandomNumber;
	private float       m_gameStartTime;
	private float       m_gameCompletedTime;
	private bool        m_bRandomNumberSent = false;
	private string      m_multiPlayerRoomId = string.Empty;
	/// <summary>
	/// Stays -1 until the opponent's completion message arrives.
	/// </summary>
	private float       m_opponentTimeTakenToComplete = -1.0f;
	private bool        m_bFirstAnimation = true;
	
	// Tiles
	private GameObject  m_tileNonePrefab;
	private ArrayList   m_movableTilePrefabs = new ArrayList();
	private ArrayList   m_nonMovableTilePrefabs = new ArrayList();
	private ArrayList   m_startTilePrefabs = new ArrayList();
	private ArrayList   m_endTilePrefabs = new ArrayList();
	/// <summary>
	/// Jagged array whose rows are allocated in Start; ResetMatrix writes zeros to every cell.
	/// </summary>
	private int[][]     m_matrix = new int[m_matrixSize][];
	/// <summary>
	/// Every tile placed on the board, each with its own row and col; occupancy tests, path walking
	/// and auto-solve all search this list.
	/// </summary>
	private ArrayList   m_tiles = new ArrayList();
	/// <summary>
	/// In creation mode, a copy of m_tiles taken when Stage1Button is pressed; TouchDownAt will not
	/// start a drag on any tile whose name is in it.
	/// </summary>
	private ArrayList   m_tilesPath = new ArrayList();
	/// <summary>
	/// Fixed grid cells, each knowing its row and col; code turns a row/col into a world position
	/// by searching this list for the matching cell.
	/// </summary>
	private ArrayList   m_dummyTiles = new ArrayList();
	/// <summary>
	/// Ordered queue of the spheres the ball will visit; UpdatePlayerPath rebuilds it and Update
	/// removes spheres from its front as the ball reaches them.
	/// </summary>
	private ArrayList   m_directionalSpheres = new ArrayList();
	
	/// <summary>
	/// New tile being dragged in creation mode; it is dropped onto the grid, or destroyed, on touch
	/// up or cancel.
	/// </summary>
	private GameObject  m_currentAddMovingTile;
	/// <summary>
	/// Creation progress 0 to 3: below 2 tiles may be dragged in, at 2 swipes are recorded as
	/// slides, at 3 the level has been saved. In play mode it stays 0.
	/// </summary>
	private int         m_stageCreationLevel;
	/// <summary>
	/// Tile held for a swipe; its collider is off while it is held and is turned back on when the
	/// slide finishes or the touch ends.
	/// </summary>
	private GameObject  m_currentSlidingTile;
	private GameObject  m_startTile;
	private GameObject  m_endTile;
	/// <summary>
	/// Last directional point of the end tile; Update treats the level as completed once the ball
	/// is within 0.15 units of it.
	/// </summary>
	private GameObject  m_endDirectionalSphere;
	/// <summary>
	/// Sphere the ball is currently steering towards, drawn with the green material; null before a
	/// level is loaded.
	/// </summary>
	private GameObject  m_nextDirectionalSphere;
	/// <summary>
	/// Countdown before the ball starts rolling. Values at or above 88888888 act as a switched-off
	/// marker: Update stops counting, and TimeOut only proceeds once the value has been set above
	/// that mark.
	/// </summary>
	private float       m_timeOutSeconds;
	
	private Vector3     m_translation = Vector3.zero;
	private Vector3     m_force = Vector3.zero;
	/// <summary>
	/// Toggled between 1 and 8 by StageFButton and multiplied into every velocity SetPlayerVelocity
	/// sets.
	/// </summary>
	private float       m_speedMultiplier = 1.0f;
	/// <summary>
	/// While true the ball is held still; TimeOut clears it when the countdown runs out, and
	/// AutoSolvePuzzle holds the ball while tiles animate.
	/// </summary>
	private bool        m_bPauseBallScrolling = true;
	
	/// <summary>
	/// Static, so numbering continues across scene reloads; the resulting "Tile_N" names are how
	/// tiles are matched to one another in several lists.
	/// </summary>
	private static int  tileNameCounter = 0;
	
	/// <summary>
	/// Order matters: prefab lists and the dummy grid must exist before LoadLevel places tiles, and
	/// ResetMatrix runs before any level or editor state is created.
	/// </summary>
	void Start()
	{
		WorkOnBackgroundSounds();
		if (TGInAppPurchases.Instance.m_systemReady)
		{
		}		
		
		m_pleaseWaitTM.gameObject.SetActive(false);	
		
		// Keeps the screen on during play, since touch may be idle while the ball rolls.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	// Disable screen dimming
		
		m_levelsPack = PreviewLabs.PlayerPrefs.GetInt("LevelsPack", 1);
		
		m_CurrentLevel = PreviewLabs.PlayerPrefs.GetInt("selectedlevel", 1);
		
		m_LevelText.text = "Level: " + m_CurrentLevel;
		m_LevelTextShadow.text = "Level: " + m_CurrentLevel;
		
		
		// Allocates every row to the full 7 columns regardless of pack.
		for (int i = 0; i < m_matrix.Length; i++)
		{
			m_matrix[i] = new int[m_matrixSize];
		}
		
		// Setting useful game specfic setting and debug settings
		if (m_levelsPack == 1)
		{
			// Grid side length; CheckSwipe clamps a moved tile's row and col to 0 through this
			// value minus one.
			m_currentGameMaxMatrixSize = 4;
		
			m_tileNonePrefab = m_prefabs4x4[0];
			
			// fill movable pieces
			for (int i = 1; i <= 10; i++)
			{
				m_movableTilePrefabs.Add(m_prefabs4x4[i]);
			}
		
			// fill non movable pieces
			for (int i = 11; i <= 16; i++)
			{
				m_nonMovableTilePrefabs.Add(m_prefabs4x4[i]);
			}
			
			for (int i = 17; i <= 20; i++)
			{
				m_startTilePrefabs.Add(m_prefabs4x4[i]);
			}
			
			for (int i = 21; i <= 24; i++)
			{
				m_endTilePrefabs.Add(m_prefabs4x4[i]);
			}
		
			// Make a holder of 4x4 to make animations of dummy pieces as background
			float z = 2.1f;
			// Builds the 4x4 dummy grid 1.4 units apart: row 0 at z 2.1 down to row 3 at z -2.1,
			// col 0 at x -2.1 up to col 3 at x 2.1. For example row 1, col 2 sits at x 0.7, z 0.7.
			// Only this pack branch builds dummy cells.
			for (int row = 0; row < 4; row++)
			{
				float x = -2.1f;
				for (int col = 0; col < 4; col++)
				{
					Vector3 position = new Vector3(x, m_prefabs4x4[25].transform.position.y, z);
					GameObject go = (GameObject)Instantiate(m_prefabs4x4[25], position, m_prefabs4x4[25].transform.rotation);
					// The dummy cells are shown as the empty board the level tiles sit on.
					go.renderer.enabled = true;	// shows the dummy tile on background
					go.GetComponent<Tile>().m_row = row;
					go.GetComponent<Tile>().m_col = col;
					
					m_dummyTiles.Add(go);
					
					x = x + 1.4f; 
				}
				z = z - 1.4f; 
			}
		}
		else if (m_levelsPack == 2)
		{
			// Packs 2 to 4 only choose their prefab lists here and build no dummy cells.
			m_currentGameMaxMatrixSize = 5;
			
			m_tileNonePrefab = m_prefabs5x5[0];
			
			// fill movable pieces
			for (int i = 1; i <= 10; i++)
			{
				m_movableTilePrefabs.Add(m_prefabs5x5[i]);
			}
		
			// fill non movable pieces
			for (int i = 11; i <= 16; i++)
			{
				m_nonMovableTilePrefabs.Add(m_prefabs5x5[i]);
			}
			
			for (int i = 17; i <= 20; i++)
			{
				m_startTilePrefabs.Add(m_prefabs5x5[i]);
			}
			
			for (int i = 21; i <= 24; i++)
			{
				m_endTilePrefabs.Add(m_prefabs5x5[i]);
			}
		}
		else if (m_levelsPack == 3)
		{
			m_currentGameMaxMatrixSize = 6;
			
			m_tileNonePrefab = m_prefabs6x6[0];
			
			// fill movable pieces
			for (int i = 1; i <= 10; i++)
			{
				m_movableTilePrefabs.Add(m_prefabs6x6[i]);
			}
		
			// fill non movable pieces
			for (int i = 11; i <= 16; i++)
			{
				m_nonMovableTilePrefabs.Add(m_prefabs6x6[i]);
			}
			
			for (int i = 17; i <= 20; i++)
			{
				m_startTilePrefabs.Add(m_prefabs6x6[i]);
			}
			
			for (int i = 21; i <= 24; i++)
			{
				m_endTilePrefabs.Add(m_prefabs6x6[i]);
			}
		}
		else if (m_levelsPack == 4)
		{
			m_currentGameMaxMatrixSize = 7;
			
			m_tileNonePrefab = m_prefabs7x7[0];
			
			// fill movable pieces
			for (int i = 1; i <= 10; i++)
			{
				m_movableTilePrefabs.Add(m_prefabs7x7[i]);
			}
		
			// fill non movable pieces
			for (int i = 11; i <= 16; i++)
			{
				m_nonMovableTilePrefabs.Add(m_prefabs7x7[i]);
			}
			
			for (int i = 17; i <= 20; i++)
			{
				m_startTilePrefabs.Add(m_prefabs7x7[i]);
			}
			
			for (int i = 21; i <= 24; i++)
			{
				m_endTilePrefabs.Add(m_prefabs7x7[i]);
			}
		}
		
		// Fill the UI elements
		for (int i = 0; i < m_levelCreationOnly.Length; i++)
		{
			// Editor-only and play-only objects are switched in opposite directions from the same
			// flag.
			m_levelCreationOnly[i].SetActive(m_bCreateLevel);
		}
		for (int i = 0; i < m_gamePlayOnly.Length; i++)
		{
			m_gamePlayOnly[i].SetActive(!m_bCreateLevel);
		}
		
		ResetMatrix();
		
		// The ball is hidden in creation mode.
		m_player.SetActive(!m_bCreateLevel);
		
		if (m_bCreateLevel)
		{	// Do all level creation stuff, from setting up visual controls to saving file
			m_stageCreationLevel = 0;
			m_stageCreationTM.text = "Stage Completed : " + m_stageCreationLevel;
			// Creation starts at stage 0 with the tile holder set up and no pause, so tiles can be
			// dragged in immediately.
			m_elementHolder4LevelCreation.GetComponent<ElementsHolder>().Initialize(m_bEnableDirSpheres);
			m_bPause = false;
		}
		else
		{
			// ShowHelp is one-shot: it is cleared before the help prefab appears, and the game
			// stays paused while it shows.
			if (PreviewLabs.PlayerPrefs.GetInt("ShowHelp", 0) == 1)
			{
				PreviewLabs.PlayerPrefs.SetInt("ShowHelp", 0);
				PreviewLabs.PlayerPrefs.Flush();
				m_bPause = true;
				Instantiate(m_helpPrefab, m_helpPrefab.transform.position, m_helpPrefab.transform.rotation);
			}
			else
			{
				m_bPause = false;
			}
			
			bool bSinglePlayerGame = true;
			
			// MultiPlayerGame is also one-shot. Both durations are reset to 0, meaning "not yet
			// known"; a later -1 marks a side that left, and a positive value is a completion
			// time.
			if (PreviewLabs.PlayerPrefs.GetBool("MultiPlayerGame", false))
			{
				m_multiPlayerRoomId = PreviewLabs.PlayerPrefs.GetString("MultiPlayerRoomId", string.Empty);
				PreviewLabs.PlayerPrefs.SetBool("MultiPlayerGame", false);
				PreviewLabs.PlayerPrefs.SetFloat("MyDuration", 0.0f);
				PreviewLabs.PlayerPrefs.SetFloat("OpponentDuration", 0.0f);
				PreviewLabs.PlayerPrefs.Flush();
				
				bSinglePlayerGame = false;
				m_bMultiPlayerMode = true;
				m_multiPlayerIcons.gameObject.SetActive(true);
				m_LevelText.gameObject.SetActive(false);
				m_LevelTextShadow.gameObject.SetActive(false);
				m_pleaseWaitTM.gameObject.SetActive(true);
				// Passes this GameObject's name to MPServices before messaging starts.
				MPServices.Instance.SetDelegateClass(name);
				StartMultiPlayerGameMessaging();
			}
			
			// start single player
			if (bSinglePlayerGame)
			{
				Debug.Log("Single Player");
				m_multiPlayerIcons.gameObject.SetActive(false);
				m_LevelText.gameObject.SetActive(true);
				m_pleaseWaitTM.gameObject.SetActive(false);
				// The level number and pack come from the PlayerPrefs read above.
				LoadLevel(m_CurrentLevel, m_levelsPack);
				
				// Set by StageSButton just before it reloads the scene; cleared here so the
				// auto-solve runs on that one load only.
				if (PreviewLabs.PlayerPrefs.GetBool("AutoSolveEnabled", false))
				{
					PreviewLabs.PlayerPrefs.SetBool("AutoSolveEnabled", false);
					PreviewLabs.PlayerPrefs.Flush();
					StartCoroutine("AutoSolvePuzzle");
				}
			}
		}
		
		
		// its the first time that the game-mode has been loaded
		// give the starting auto play count
		bool gamestarted = PreviewLabs.PlayerPrefs.GetBool("gamestarted");
		// On the first game-mode launch, marks the game started and stores an autoplaynum of 5.
		if(!gamestarted)
		{
			PreviewLabs.PlayerPrefs.SetBool("gamestarted",true);
			PreviewLabs.PlayerPrefs.Flush();
			PreviewLabs.PlayerPrefs.SetInt("autoplaynum", 5); PreviewLabs.PlayerPrefs.Flush();
		}
		
		//Auto Play Num Read From File
		m_AutoPlayNum = (int)Unibiller.GetCurrencyBalance("Hints");
		updateAutoplay();
	}
	
	/// <summary>
	/// Starts the ping exchange at once and then every 0.5 s. Resetting m_lastPingTime first gives
	/// the opponent a full 10 s before SendPingMessage reports a connection problem.
	/// </summary>
	private void StartMultiPlayerGameMessaging()
	{
		m_multiPlayerGameRandomNumber = TGUnityUtilities.RandomNumber(0, 1000);

		// start the ping - pong Game
		m_lastPingTime = Time.time;
		InvokeRepeating("SendPingMessage", 0, 0.5f);
	}
	
	public float        m_speed = 1.0f;
	/// <summary>
	/// Hints left for auto-solve; kept alongside the "Hints" balance by Update, which credits one,
	/// and StageSButton, which debits one.
	/// </summary>
	public int          m_AutoPlayNum=1;
	// Update is called once per frame
	void Update()
	{
		if (m_bPause || m_bGameOver || m_pleaseWaitTM.gameObject.activeSelf)
		{
			return;
		}
		
		HandleTouchActions();
		
		if (!m_bCreateLevel)
		{
			// The level counts as completed only when the ball comes within 0.15 units of the end
			// tile's last sphere.
			float dist = Mathf.Abs(Vector3.Distance(m_endDirectionalSphere.transform.position, m_player.transform.position));
			if (dist < 0.15f)
			{
				// Level Completed
				int LevelsCompletedInPack = PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack" + m_levelsPack, 0);
				// update the level upto which the player has completed in this level pack
				if (m_CurrentLevel > LevelsCompletedInPack)
				{
					PreviewLabs.PlayerPrefs.SetInt("LevelsCompletedInPack" + m_levelsPack, m_CurrentLevel);
					PreviewLabs.PlayerPrefs.SetBool("NewLevelUnlocked", true);
					PreviewLabs.PlayerPrefs.Flush();
					
					// on each 5th level get an auto solve
					if (m_CurrentLevel % 5 == 0)
					{
						m_AutoPlayNum++;
						Unibiller.CreditBalance("Hints", 1);
					}
				}
				ShowLevelCompleted();
			}
			else
			{
				// Counts down only while the value is below the switched-off marker; the label
				// shows the rounded seconds, e.g. 3.4 shows "3 Secs", and "--" once it is at or
				// below zero.
				if (m_timeOutSeconds < 88888888.0f)
				{
					m_timeOutSeconds -= Time.deltaTime;
					
					m_timeoutTM.text = "" + ((m_timeOutSeconds > 0) ? "" + Mathf.RoundToInt(m_timeOutSeconds) : "--") + " Secs";
					
					m_timeoutShadowTM.text = m_timeoutTM.text;
					
				}
				// At zero the value is pushed above the marker so the countdown stops and
				// TimeOut's guard lets it release the ball; the short Invoke runs it next.
				if (m_timeOutSeconds <= 0)
				{
					m_timeOutSeconds = 100000000.0f;
					Invoke("TimeOut", 0.001f);
				}
				
				// Level not Competed
				/// Get Relative Distances
				
				if (m_nextDirectionalSphere != null)
				{
					float sphereDist = Mathf.Abs(Vector3.Distance(m_nextDirectionalSphere.transform.position, m_player.transform.position));
					// The ball has reached its target sphere within 0.05 units.
					if (sphereDist < 0.05f)
					{
						
						if (m_directionalSpheres.Count > 0)
						{
							// Drops spheres from the front of the queue up to and including the
							// one just reached, matched by name. For example, queue [Sphere3,
							// Sphere4, Sphere5] with target Sphere4 leaves [Sphere5].
							while (m_directionalSpheres.Count > 0)
							{
								GameObject hitObj = (GameObject)m_directionalSpheres[0];
								if (hitObj.name == m_nextDirectionalSphere.name)
								{
									
									m_directionalSpheres.RemoveAt(0);
									break;
								}
								else
								{
									m_directionalSpheres.RemoveAt(0);
								}
							}
							
							// The reached sphere turns white and the new front of the queue turns
							// green and becomes the target.
							m_nextDirectionalSphere.renderer.material = m_whiteMaterial;
							
							m_nextDirectionalSphere = null;
							
							if (m_directionalSpheres.Count > 0)
							{
								m_nextDirectionalSphere = (GameObject)m_directionalSpheres[0];
								m_nextDirectionalSphere.renderer.material = m_greenMaterial;
								
								SetPlayerVelocity(m_nextDirectionalSphere.transform.position);
							}
							else
							{
								// The queue is used up without the ball reaching the end sphere,
								// so the route is broken and the level fails.
								ShowLevelFailed();
							}
						}
						else
						{
							ShowLevelFailed();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Always zeroes the ball's motion first, so calling it while paused or held leaves the ball
	/// stopped. Otherwise it sets a velocity along the unit direction to the target; for example, a
	/// target offset of (3, 0, 4) with speed 1 and multiplier 1 gives a velocity of (0.6, 0, 0.8).
	/// </summary>
	void SetPlayerVelocity(Vector3 targetPosition)
	{
		m_player.rigidbody.velocity = Vector3.zero;
		m_player.rigidbody.angularVelocity = Vector3.zero;
		m_player.rigidbody.angularDrag = 0;
		if (m_bPause || m_bPauseBallScrolling)
		{
			return;
		}
		
		m_force = targetPosition - m_player.transform.position;
		m_force = m_force.normalized;
		m_player.rigidbody.velocity = m_force * m_speed * m_speedMultiplier;	
	}
	
	// Control Things
	private void HandleTouchActions()
	{
		// check for mouse or touch events and take actions
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
		{
			// On mobile only the first touch is read, and each frame's phase is sent to the
			// matching handler.
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					TouchMovedAt(Input.GetTouch(0).position);
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(0).position);
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					// cancel the touch, do the necessary revertings
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else
		{
			// With a mouse, the button-down is taken only when not already tracking; moves are
			// then sent every frame until the button is released.
			if (Input.GetMouseButtonDown(0) && !m_bMouseTracking)
			{
				TouchDownAt(Input.mousePosition);
				m_bMouseTracking = true;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
				m_bMouseTracking = false;
			}
			else if (m_bMouseTracking)
			{
				TouchMovedAt(Input.mousePosition);
			}
		}	
	}
	
	private void TouchDownAt(Vector3 position)
	{
		// Casts up to 1000 units from the camera; a miss does nothing.
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000.0f))
        {
			if (hit.transform.tag == "Button")
			{
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				// Marks the button pressed; TouchUpAt acts only on a button whose pressed flag is
				// set.
				buttonState.TouchDown();
				
				if (SoundManager.IsSoundEnabled())
				{
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				}
			}			
			else if (hit.transform.tag == "Tile")
			{
				// In creation stages 0 and 1 a tile is dragged, not swiped; holder tiles and tiles
				// listed in m_tilesPath cannot be picked up.
				if (m_bCreateLevel && m_stageCreationLevel < 2)
				{
					// in add movable tiles stage
					// skip the holder elements
					if (!hit.transform.gameObject.GetComponent<Tile>().m_bHolderElement)
					{
						
						bool bExistingTile = false;
						for (int i = 0; i < m_tilesPath.Count; i++)
						{
							GameObject go = (GameObject)m_tilesPath[i];
							if (go.name == hit.transform.name)
							{
								bExistingTile = true;
								break;
							}
						}
						
						if (!bExistingTile)
						{
							m_currentAddMovingTile = hit.transform.gameObject;
							// Stores the starting world position so TouchMovedAt can move the tile
							// by the change in pointer position.
							m_previousPos = m_currentAddMovingTile.transform.position;
						}
					}
				}
				else
				{
					// if tapped on the next sphere to occupy, then return
					Debug.Log(hit.transform.name);
					
					// During play the tile holding the ball's next target sphere cannot be
					// grabbed; in creation mode the check is skipped, so it never needs
					// m_nextDirectionalSphere there.
					if (m_bCreateLevel || m_nextDirectionalSphere.transform.parent.name != hit.transform.name)
					{
						// during gameplay of a level
						Tile tileType = hit.transform.gameObject.GetComponent<Tile>();
						// This is a range test on the TileType values, so it depends on the order
						// in which that enum declares its members.
						if ((tileType.m_type >= TileType.kVerticalTile && tileType.m_type <= TileType.kTileRtMt) ||
								tileType.m_type == TileType.kTypeNone)
						{
							Debug.Log("Got a tile: ");
							
							m_startSwipePos = hit.point;
							m_currentSlidingTile = hit.transform.gameObject;
							// The collider stays off until the slide completes or the touch ends.
							m_currentSlidingTile.collider.enabled = false;
						}
					}
				}
			}
      	}
	}
	
	private Vector3   m_previousPos = Vector3.zero;
	private Vector3   m_startSwipePos = Vector3.zero;
	private void TouchMovedAt(Vector3 position)
	{
		// The pointer's height is replaced with the swipe start's height so swipe distances are
		// measured only across the board plane.
		Vector3 currPos = Camera.main.ScreenToWorldPoint(position);
		currPos.y = m_startSwipePos.y;
		
		// for swipe gesture don't continousoly call this method
		// let it be called only onec
		
		 if (m_currentSlidingTile != null)
		{
			CheckSwipe(m_startSwipePos, currPos);
		}
		else if (m_currentAddMovingTile != null)
		{
			// Moves the dragged tile by the pointer's change since the last frame, in x and z
			// only.
			Vector3 offset = new Vector3(currPos.x - m_previousPos.x, 0.0f,  currPos.z - m_previousPos.z);
			m_currentAddMovingTile.transform.Translate(offset, Space.World);
			m_previousPos = currPos;
		}
	}
		
	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000))
        {
			if (hit.transform.tag == "Button")
			{
				ButtonState buttonState = hit.transform.GetComponent<ButtonState>();
				// Actions fire on release, and only when the button under the pointer was pressed
				// first.
				if (buttonState.m_bPressed)
				{
					if (hit.transform.name == "PauseButton")
					{
						// show paused stuff
						m_bPause = true;
						// m_bPause is already true here, so this call only stops the ball.
						SetPlayerVelocity(m_nextDirectionalSphere != null ? m_nextDirectionalSphere.transform.position : m_player.transform.position);
						
						Instantiate(m_pauseScreenPrefab, m_pauseScreenPrefab.transform.position, m_pauseScreenPrefab.transform.rotation);
					}
					else if (hit.transform.name == "Stage1Button")
					{
						// Level Creation only
						// rebuild the existing tiles so that those can undergo movement
						m_tilesPath.Clear();
						
						// Every tile placed so far is frozen against dragging; only new tiles from
						// the holder can still be added in stage 1.
						for (int i = 0; i < m_tiles.Count; i++)
						{
							GameObject go = (GameObject)m_tiles[i];
							m_tilesPath.Add(go);
						}
						
						m_stageCreation1Button.SetActive(false);
						m_stageCreation2Button.SetActive(true);
						m_stageCreation3Button.SetActive(false);
						m_stageCreationLevel = 1;
						m_stageCreationTM.text = "Stage Completed : " + m_stageCreationLevel;
					}
					else if (hit.transform.name == "Stage2Button")
					{
						// Stage 2 can only follow stage 1; hiding the holder ends tile placement,
						// and swipes from now on are recorded as slides.
						if (m_stageCreationLevel == 1)
						{
							// moving tiles done
							m_elementHolder4LevelCreation.SetActive(false);
							m_stageCreationLevel = 2;
							m_stageCreationTM.text = "Stage Completed : " + m_stageCreationLevel;
							
							m_stageCreation1Button.SetActive(false);
							m_stageCreation2Button.SetActive(false);
							m_stageCreation3Button.SetActive(true);
						}
					}
					else if (hit.transform.name == "Stage3Button")
					{
						// Saving is only possible after stage 2, so the file holds the layout
						// after the recorded slides together with those slides.
						if (m_stageCreationLevel == 2)
						{
							// Moving path sliiding move done.
							m_stageCreationLevel = 3;
							m_stageCreationTM.text = "Stage Completed : " + m_stageCreationLevel;
							m_stageCreation1Button.SetActive(false);
							m_stageCreation2Button.SetActive(false);
							m_stageCreation3Button.SetActive(false);
							SaveToFile();
						}
					}
					else if (hit.transform.name == "StageRButton")
					{
						// reset everything, except the brand new tile generator
						ResetMatrix();	
						
						// Level Creation only
						// bring the generator panel visible again
						m_elementHolder4LevelCreation.SetActive(true);
						
						// reset level creation count
						m_stageCreationLevel = 0;
						m_stageCreationTM.text = "Stage Completed : " + m_stageCreationLevel;
					}
					// SOLVE IT BUTTON
					else if (hit.transform.name == "StageSButton")
					{
						// Spends one hint only when one is left, then reloads the GamePlay scene
						// so Start reads the flag and runs AutoSolvePuzzle on a freshly loaded
						// level.
						if (m_AutoPlayNum > 0)
						{
							// show paused stuff
							m_bPause = true;
							
							// 1) flag the auto solve to start once the level is reloaded
							PreviewLabs.PlayerPrefs.SetBool("AutoSolveEnabled", true);
							PreviewLabs.PlayerPrefs.Flush();
							// 2) reduce the count the from the storage
							m_AutoPlayNum--;
							Unibiller.DebitBalance("Hints", 1);
							
							Application.LoadLevel("GamePlay");
						}
					}
					else if (hit.transform.name == "StageFButton")
					{
						// The direct TimeOut call returns at once because 0 is not above the
						// marker; Update's countdown then reaches zero next frame and schedules
						// TimeOut, which releases the ball.
						m_timeOutSeconds = 0;
						TimeOut();
					
						// Toggles between normal and eight-fold speed and reapplies it to the
						// current direction held in m_force.
						m_speedMultiplier = (m_speedMultiplier == 1 ? 8 : 1); 
						m_player.rigidbody.velocity = m_force * m_speed * m_speedMultiplier;
					}
				}
			}
		}
		
		// Code for dropping the newly created tile
		if (m_currentAddMovingTile != null)
		{
			// Touch-up ends a drag by snapping the tile onto a free grid cell, or destroying it.
			AddMovingTile(m_currentAddMovingTile);
			m_currentAddMovingTile = null;
			Debug.Log("m_tiles Count: " + m_tiles.Count);
		}
		
		// Code for test if the tile has been moved to other location permanently
		if (m_currentSlidingTile != null)
		{
			// slide internal matrix here
			m_currentSlidingTile.collider.enabled = true;
			m_currentSlidingTile = null;
		}
		
		
		// remove button color refresing in case of button
		GameObject[] buttonsArray = GameObject.FindGameObjectsWithTag("Button");
        // Every button is released visually, not just the one under the pointer, so a press
        // dragged off its button does not stay highlighted.
        for (int i = 0; i < buttonsArray.Length; i++)
        {
            ButtonState buttonState = buttonsArray[i].GetComponent<ButtonState>();
            if (buttonState != null)
            {
                buttonState.TouchUp();
            }
        }
	}

	/// <summary>
	/// Same cleanup as TouchUpAt without running any button action.
	/// </summary>
	private void TouchCanceled(Vector3 position)
	{
		GameObject[] buttonsArray = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < buttonsArray.Length; i++)
        {
            ButtonState buttonState = buttonsArray[i].GetComponent<ButtonState>();
            if (buttonState != null)
            {
                buttonState.TouchUp();
            }
        }
		
		// Code for dropping the newly created tile
		if (m_currentAddMovingTile != null)
		{
			AddMovingTile(m_currentAddMovingTile);
			m_currentAddMovingTile = null;
		}
		
		// Code for test if the tile has been moved to other location permanently
		if (m_currentSlidingTile != null)
		{
			// slide internal matrix here
			m_currentSlidingTile.collider.enabled = true;
			m_currentSlidingTile = null;
		}
	}
	
	/// <summary>
	/// Clears the pause and re-aims the ball; the ball still stays put while the countdown has not
	/// released it.
	/// </summary>
	public void ContinueFromPausedState()
	{
		m_bPause = false;
		SetPlayerVelocity( m_nextDirectionalSphere != null ? 
				m_nextDirectionalSphere.transform.position : m_player.transform.position);
	}
	
	private void SaveToFile()
	{
		// Tries Level1.txt, Level2.txt and so on in the persistent data folder, and writes to the
		// first path that cannot be opened for reading, up to Level9999.
		for (int i = 1; i < 10000; i++)
		{
			string fileName = "Level" + i + ".txt";
			
			// Read
			string pathToTextFile = Application.persistentDataPath + "/" + fileName;
			
			try
			{
				StreamReader reader = new StreamReader(pathToTextFile);
				reader.Close();
			}
			catch (System.Exception)
			{
				StreamWriter writer = new StreamWriter(pathToTextFile);
				writer.Write(GetAsString());
				writer.Close();
				
				// The chosen path is shown on screen in place of the stage text.
				m_stageCreationTM.text = pathToTextFile;
					
				Debug.Log("Written to file:" + pathToTextFile);
				break;
			}
		}
	}
	
	/// <summary>
	/// Format is ":Tile:type,row,col" for each tile, then ":NextInfo:", then
	/// ":Slide:row1,col1,row2,col2" for each recorded slide; for example one tile and one slide
	/// give ":Tile:5,0,1:NextInfo::Slide:0,1,0,2". LoadLevel reads the same format.
	/// </summary>
	public string GetAsString()
	{
		string str = string.Empty;
		
		for (int i = 0; i < m_tiles.Count; i++)
		{
			GameObject tile = (GameObject)m_tiles[i];
			Tile tileInfo = tile.GetComponent<Tile>();
			
			str = str + ":Tile:" + (int)tileInfo.m_type + "," + tileInfo.m_row + "," + tileInfo.m_col;
		}
		
		str = str + ":NextInfo:";
		
		for (int i = 0; i < m_tileSlideInfos.Count; i++)
		{
			TileSlideInfo slideInfo = (TileSlideInfo)m_tileSlideInfos[i];
			
			str = str + ":Slide:" + slideInfo.m_row1 + "," + slideInfo.m_col1 + "," + slideInfo.m_row2 + "," + slideInfo.m_col2;
		}
		
		return str;
	}
	
	private int m_currentGameMaxMatrixSize;
	
	private ArrayList m_tileSlideInfos = new ArrayList();
	
	// New Tile Level Building Code
	private bool LoadLevel(int levelNumber, int levelsPack)
	{
		UpdateDebugMessageList("LoadLevel: " + levelNumber + " pack: " + levelsPack);
		
		string folderName = string.Empty;
		// Any pack outside 1 to 5 leaves the folder name empty.
		switch (levelsPack)
		{
		case 1:
			folderName = "Pack1";
			break;
			
		case 2:
			folderName = "Pack2";
			break;
			
		case 3:
			folderName = "Pack3";
			break;
			
		case 4:
			folderName = "Pack4";
			break;
			
		case 5:
			folderName = "Pack5";
			break;
		}
		
		// Read
		string pathToTextFile = folderName + "/" + "Level" + levelNumber;
			
		string lines = string.Empty;
		TextAsset asset = (TextAsset)Resources.Load(pathToTextFile, typeof(TextAsset));
		if (asset == null)
		{
			Debug.Log("" + pathToTextFile + ".txt not found or not readable");
			return false;
		}
		
		StringReader reader = new StringReader(asset.text);
		if (reader == null)
		{
			Debug.Log("" + pathToTextFile + ".txt not found or not readable");
			return false;
		}
		
		string s = string.Empty;
		do
		{
			s = reader.ReadLine();
			if (s != null)
			{
				// Lines are joined with no separator, so a level may be split over several lines
				// anywhere except inside a number.
				lines = lines + s;
			}
		}
		while (s != null);
		
		
		string[] splitMovablesNonMovables = {":NextInfo:"};
		string[] splitGameTilesList = {":Tile:"};
		string[] splitSlideInfosList = {":Slide:"};
		
		string[] splitCommaSeperated = {","};
		int sphereNameCounter= 0;
		
		// divide the string into original string and into movable screen parts string
		string[] SplitMovablesNonMovablesResult = lines.Split(splitMovablesNonMovables, System.StringSplitOptions.RemoveEmptyEntries);
		
		// Exactly two parts are needed, tiles before ":NextInfo:" and slides after it; with any
		// other count no tiles are built and the method still returns true.
		if (SplitMovablesNonMovablesResult.Length == 2)
		{
			string originalString = SplitMovablesNonMovablesResult[0];
			
			// Split string into pieces
			string[] splitGameTilesResult = originalString.Split(splitGameTilesList, System.StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < splitGameTilesResult.Length; i++)
			{
				string[] tokens = splitGameTilesResult[i].Split(splitCommaSeperated, System.StringSplitOptions.RemoveEmptyEntries);
				// Each tile entry must be exactly type,row,col; Convert.ToInt32 throws a
				// FormatException on a non-numeric token.
				if (tokens.Length == 3)
				{
					GameObject gameTilePrefab = null;
					
					// Pack 5 has no prefab array here, so its tiles are not created.
					GameObject[] prefabs = levelsPack == 1 ? m_prefabs4x4 : levelsPack == 2 ? m_prefabs5x5 : levelsPack == 3 ? m_prefabs6x6 : levelsPack == 4 ? m_prefabs7x7 : null;
					if (prefabs != null)
					{
						for (int j = 0; j < prefabs.Length; j++)
						{
							GameObject prefab = prefabs[j];
							// The first prefab whose Tile type equals the token's integer is used.
							if (prefab.GetComponent<Tile>().m_type == (TileType)System.Convert.ToInt32(tokens[0]))
							{
								gameTilePrefab = prefab;
								break;
							}
						}
					}

					if (gameTilePrefab != null)
					{
						GameObject go = (GameObject)Instantiate(gameTilePrefab, gameTilePrefab.transform.position, gameTilePrefab.transform.rotation);
						tileNameCounter++;
						go.name = "Tile_" + tileNameCounter;
						DisableSphereChilds(go);
						
						go.transform.parent = m_tileContainer.transform;
						Tile tile = go.GetComponent<Tile>();
						tile.m_row = System.Convert.ToInt32(tokens[1]);
						tile.m_col = System.Convert.ToInt32(tokens[2]);
						
						// give unique names to the directional points(circles)
						for (int j = 0; j < tile.m_directionalPoints.Length; j++)
						{
							// Sphere names are unique only within this level because the counter
							// starts at 0 per call; Update matches spheres by these names.
							sphereNameCounter++;
							GameObject sphere = tile.m_directionalPoints[j];
							sphere.name = "Sphere" + sphereNameCounter;
						}
						
						// find the matching index in dummy location and place it 
						// as the current piece to be in that location
						for (int j = 0; j < m_dummyTiles.Count; j++)
						{
							GameObject dummyTile = (GameObject)m_dummyTiles[j];
							Tile dummyTileInfo = dummyTile.GetComponent<Tile>();
							
							// A tile whose row/col matches no dummy cell keeps the prefab's own
							// position.
							if (tile.m_row == dummyTileInfo.m_row && tile.m_col == dummyTileInfo.m_col)
							{
								Vector3 dummyPos = dummyTile.transform.position;
								dummyPos.y = go.transform.position.y;
								
								go.transform.position = dummyPos;
								break;
							}
						}

						// Start and end tiles are recognised by TileType ranges; with several of
						// either, the last one read wins.
						if (tile.m_type >= TileType.kStartEast && tile.m_type <= TileType.kStartNorth)
						{
							m_startTile = go;
						}
						
						if (tile.m_type >= TileType.kEndEast && tile.m_type <= TileType.kEndSouth)
						{
							m_endTile = go;
						}
						
						m_tiles.Add(go);
					}
				}
			}
			
			
			string originalString2 = SplitMovablesNonMovablesResult[1];
			
			// Split string into pieces
			string[] splitSlideInfosResult = originalString2.Split(splitSlideInfosList, System.StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < splitSlideInfosResult.Length; i++)
			{
				string[] tokens = splitSlideInfosResult[i].Split(splitCommaSeperated, System.StringSplitOptions.RemoveEmptyEntries);
				if (tokens.Length == 4)
				{
					TileSlideInfo slideInfo = new TileSlideInfo();
					slideInfo.m_row1 = System.Convert.ToInt32(tokens[0]);
					slideInfo.m_col1 = System.Convert.ToInt32(tokens[1]);
					slideInfo.m_row2 = System.Convert.ToInt32(tokens[2]);
					slideInfo.m_col2 = System.Convert.ToInt32(tokens[3]);
					
					m_tileSlideInfos.Add(slideInfo);
				}
			}
			
			PositionPlayer();
			UpdatePlayerPath();
			
			// Allows 2 seconds per recorded slide before the ball rolls; for example 3 slides give
			// 6 seconds.
			m_timeOutSeconds = m_tileSlideInfos.Count * 2; // keep twice the timeout for only turn around situations
			// This scheduled call returns without effect unless Update's countdown has already set
			// the value above the marker.
			Invoke("TimeOut", m_timeOutSeconds);
		}

		return true;
	}
	
	private void PositionPlayer()
	{
		// iterate through all the tiles and take out the required tiles for the game
		if (m_startTile != null)
		{
			// The start tile's spheres are queued in forward order, its direction index is set to
			// 0, and its last sphere becomes the first target.
			Tile tile = m_startTile.GetComponent<Tile>();
			for (int i = 0; i < tile.m_directionalPoints.Length; i++)
			{
				m_directionalSpheres.Add(tile.m_directionalPoints[i]);
			}
			
			tile.m_chosenDirectionIndex = 0;
			m_nextDirectionalSphere = tile.m_directionalPoints[tile.m_directionalPoints.Length - 1];
			m_nextDirectionalSphere.renderer.material = m_greenMaterial;
			
			// The ball starts on the first sphere facing the second, so a start tile needs at
			// least two directional points.
			m_player.transform.position = ((GameObject)m_directionalSpheres[0]).transform.position;
			
			m_player.transform.LookAt(((GameObject)m_directionalSpheres[1]).transform.position);
			
			SetPlayerVelocity(m_nextDirectionalSphere.transform.position);
		}
			
		if (m_endTile != null)
		{
			Tile tile = m_endTile.GetComponent<Tile>();
			// The end tile's last sphere is the finish line Update measures the ball's distance
			// to.
			m_endDirectionalSphere = tile.m_directionalPoints[tile.m_directionalPoints.Length - 1];
			
		}
	}
	
	/// <summary>
	/// Direction index 0 queues a tile's spheres in stored order; any other index queues them
	/// reversed, so the ball can cross the same tile either way.
	/// </summary>
	private void AddDirectionalSpheresOf(Tile tileInfo)
	{
		if (tileInfo.m_chosenDirectionIndex == 0)
		{
			for (int j = 0; j < tileInfo.m_directionalPoints.Length; j++)
			{
				m_directionalSpheres.Add(tileInfo.m_directionalPoints[j]);
			}
		}
		else
		{
			for (int j = tileInfo.m_directionalPoints.Length - 1; j >= 0; j--)
			{
				m_directionalSpheres.Add(tileInfo.m_directionalPoints[j]);
			}
		}
	}
	
	/// <summary>
	/// Does nothing while paused or in creation mode; when Start shows the help screen, the queue
	/// therefore keeps the spheres PositionPlayer gave it.
	/// </summary>
	private void UpdatePlayerPath()
	{
		if (m_bPause || m_bCreateLevel)
		{
			return;
		}
		
		
		// The walk starts from the tile that holds the current target sphere. Spheres already
		// passed on it are queued again and discarded by Update's name matching.
		GameObject tile = m_nextDirectionalSphere.transform.parent.gameObject;
		Tile tileInfo = tile.GetComponent<Tile>();
		
		m_directionalSpheres.Clear();
		Debug.Log("1 m_directionalSpheres.Count: " + m_directionalSpheres.Count);
		AddDirectionalSpheresOf(tileInfo);
		
		Debug.Log("2 m_directionalSpheres.Count: " + m_directionalSpheres.Count);
		while(true)
		{
			if (tileInfo.m_chosenDirectionIndex == -1)
			{
				Debug.Log("Something went seriously wrong");
				return;
			}
			else
			{
				// Rows grow southward and columns eastward: north is row - 1, south row + 1, east
				// col + 1, west col - 1.
				DoorType exitType = tileInfo.m_exit[tileInfo.m_chosenDirectionIndex];
				int nextTileRow = tileInfo.m_row;
				int nextTileCol = tileInfo.m_col;
				
				switch (exitType)
				{
				case DoorType.kNorth:
					Debug.Log(DoorType.kNorth);
					nextTileRow -= 1;
					break;
					
				case DoorType.kSouth:
					Debug.Log(DoorType.kSouth);
					nextTileRow += 1;
					break;
					
				case DoorType.kEast:
					Debug.Log(DoorType.kEast);
					nextTileCol += 1;
					break;
					
				case DoorType.kWest:
					Debug.Log(DoorType.kWest);
					nextTileCol -= 1;
					break;
				}
				
				GameObject nextTile = null;
				Tile nextTileInfo = null;
				
				for (int i = 0; i < m_tiles.Count; i++)
				{
					GameObject tempTile = (GameObject)m_tiles[i];
					Tile tempTileInfo = tempTile.GetComponent<Tile>();
					if (tempTileInfo.m_row == nextTileRow && tempTileInfo.m_col == nextTileCol)
					{
						nextTile = tempTile;
						nextTileInfo = tempTileInfo;
						break;
					}
				}
				
				Debug.Log("next tile is: " + nextTile);
				// The walk stops when no tile occupies the next cell, or when that tile's spheres
				// are already queued, which prevents looping forever around a closed circuit.
				if (nextTile != null && !System.Array.Exists(nextTileInfo.m_directionalPoints, m_directionalSpheres.Contains))
				{
					bool bValidTile = false;
					for (int i = 0; i < nextTileInfo.m_entry.Length; i++)
					{
						DoorType doorInfo = nextTileInfo.m_entry[i];
						// The next tile is entered through the entry whose door type equals the
						// exit type, and that entry's index sets the order its spheres are queued
						// in. For example, exiting east from (1,1) to reach (1,2), whose entries
						// are [kWest, kEast], picks index 1 and queues that tile reversed.
						if (doorInfo == exitType)
						{
							nextTileInfo.m_chosenDirectionIndex = i;
							
							bValidTile = true;
							break;
						}
					}
					
					if (bValidTile)
					{
						AddDirectionalSpheresOf(nextTileInfo);
						
						// Reaching a start or end tile ends the route; any other tile becomes the
						// one to continue from.
						if (nextTileInfo.m_type >= TileType.kEndEast && nextTileInfo.m_type <= TileType.kEndSouth || 
						    nextTileInfo.m_type >= TileType.kStartEast && nextTileInfo.m_type <= TileType.kStartNorth) 
						{
							// this is the end of the path, get out here
							break;
						}
						else
						{
							// try to find a path in the next direction
							tile = nextTile;
							tileInfo = nextTileInfo;
						}
					}
					else
					{
						// already been there in this path
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
		
		Debug.Log("3 m_directionalSpheres.Count: " + m_directionalSpheres.Count);
	}
	
	/// <summary>
	/// Plays or stops this object's AudioSource to match the current sound setting.
	/// </summary>
	public void WorkOnBackgroundSounds()
	{
		if (SoundManager.IsSoundEnabled())
		{
			audio.Play();
		}
		else
		{
			audio.Stop();
		}
	}
	
	/// <summary>
	/// Shown only once; the game-over flag also stops Update.
	/// </summary>
	private void ShowConnectionProblemScreen()
	{
		if (m_bGameOver)
		{
			return;
		}
			
		m_bGameOver = true;
		
		Instantiate(m_multiPlayerConnectionProblemPrefab, m_multiPlayerConnectionProblemPrefab.transform.position, m_multiPlayerConnectionProblemPrefab.transform.rotation);
	}
	
	/// <summary>
	/// Leaves the current room before switching scenes, and leaves a flag in PlayerPrefs for the
	/// MultiPlayerConnection scene.
	/// </summary>
	public void PlayWithNewIncomingRequest()
	{
		PreviewLabs.PlayerPrefs.SetBool("AccceptNewRequestFromGamePlay", true);
		PreviewLabs.PlayerPrefs.Flush();
		// Abort this game
		LeavingGame();
		Application.LoadLevel("MultiPlayerConnection");
	}
	
	/// <summary>
	/// Appends only while the debug text object is active, and the text keeps growing for the whole
	/// scene.
	/// </summary>
	private void UpdateDebugMessageList(string message)
	{
		if(m_debugMessageTM.gameObject.activeSelf)
		{
			m_debugMessageTM.text = m_debugMessageTM.text + message + "\n";
		}
	}
	
	#region Handle native messages
	/// <summary>
	/// Each handler takes a single string; handlers other than the ones noted below only log it.
	/// </summary>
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
		
		// Hands the raw message to MultiPlayerMessages together with this controller.
		MultiPlayerMessages.ParseMessage(result, this.GetComponent<GameController>());
	}
	
	public void OnTGGPGRoomStatusConnected(string result)
	{
		UpdateDebugMessageList("OnTGGPGRoomStatusConnected:: " + result);
	}
	
	public void OnTGGPGRoomStatusDisconnected(string result)
	{
		UpdateDebugMessageList("OnTGGPGRoomStatusDisconnected:: " + result);
		
		// Reacts only for this game's room. If the opponent has not reported a time, this side is
		// marked as gone (-1), and the problem screen appears only while the level is still
		// awaited.
		if (result == m_multiPlayerRoomId)
		{
			if (PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f) <= 0)
			{
				PreviewLabs.PlayerPrefs.SetFloat("MyDuration", -1.0f);
				PreviewLabs.PlayerPrefs.Flush();
				if (m_pleaseWaitTM.gameObject.activeSelf)
				{
					ShowConnectionProblemScreen();
				}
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
		
		// The opponent is marked as gone; if no time was received from it, its duration becomes
		// -1, which makes MultiPlayerReChallenge refuse a rematch.
		PreviewLabs.PlayerPrefs.SetBool("OpponentLeft", true);
		PreviewLabs.PlayerPrefs.Flush();
		
		if (PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f) <= 0)
		{
			PreviewLabs.PlayerPrefs.SetFloat("OpponentDuration", -1.0f);
			PreviewLabs.PlayerPrefs.Flush();

			if (m_pleaseWaitTM.gameObject.activeSelf)
			{
				ShowConnectionProblemScreen();
			}
		}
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
		PreviewLabs.PlayerPrefs.SetBool("OpponentLeft", true);
		PreviewLabs.PlayerPrefs.Flush();
		
		if (PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f) <= 0)
		{
			PreviewLabs.PlayerPrefs.SetFloat("OpponentDuration", -1.0f);
			PreviewLabs.PlayerPrefs.Flush();
			
			if (m_pleaseWaitTM.gameObject.activeSelf)
			{
				ShowConnectionProblemScreen();
			}
		}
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
		
		m_incomingGameRequestDisplay.GetComponent<IncomingGameRequestDisplayController>().m_name.text = result;
		m_incomingGameRequestDisplay.animation.Play("IncomingGameAnimation");
		
		// Cancelling first means a new invitation restarts the 8-second auto-hide instead of being
		// hidden early by an older timer.
		CancelInvoke("RemoveIncomingRequestDisplay");
		Invoke("RemoveIncomingRequestDisplay", 8);
	}
	
	public void OnTGGPGGotInvitationCancelled(string result)
	{
		UpdateDebugMessageList("OnTGGPGGotInvitationCancelled:: " + result);
		CancelInvoke("RemoveIncomingRequestDisplay");
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}

	private void RemoveIncomingRequestDisplay()
	{
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}
	#endregion
	
	#region MultiPlayer messages handling
	/// <summary>
	/// Messages carrying any other ping number are ignored by every handler below.
	/// </summary>
	int	m_gamePingNumber;
	float m_lastPingTime;
	public void OnMultiPlayerRandomNumberMessage(int pingNumber, int randomNumber)
	{
		if (pingNumber == m_gamePingNumber)
		{
			// The side with the larger number picks a random level and pack, sends them, then
			// loads the same level locally; the other side waits for the start message.
			if (m_multiPlayerGameRandomNumber > randomNumber)
			{
				// i got started, so generate random number and message the opponent
				int newLevelNumber = TGUnityUtilities.RandomNumber(1, 500);
				int newLevelPack = TGUnityUtilities.RandomNumber(1, 3);
				MPServices.Instance.PassMessageData(m_multiPlayerRoomId, MultiPlayerMessages.GetGameStartMessage
						(m_gamePingNumber, newLevelNumber, newLevelPack));
				UpdateDebugMessageList("Start LevelNumber : " + newLevelNumber + " PackNumber: " + newLevelPack);
				if (LoadLevel(newLevelNumber, newLevelPack))
				{
					m_pleaseWaitTM.gameObject.SetActive(false);
				}
				
				// The start time is recorded even if the level failed to load.
				m_gameStartTime = Time.time;
			}
			else
			{
				// opponent got started, nothing to do here in this case, just wait to recieve level and pack
			}
		}
	}
	
	public void OnMultiPlayerGameStartMessage(int pingNumber, int levelNumber, int packNumber)
	{
		if (pingNumber == m_gamePingNumber)
		{
			UpdateDebugMessageList("Recieved LevelNumber : " + levelNumber + " PackNumber: " + packNumber);
			if (LoadLevel(levelNumber, packNumber))
			{
				m_pleaseWaitTM.gameObject.SetActive(false);
			}
			
			// The start time is taken when the level arrives; ShowLevelCompleted subtracts it to
			// get this side's completion time.
			m_gameStartTime = Time.time;
		}
	}
	
	public void OnMultiPlayerGameCompletedMessage(int pingNumber, float secondTaken)
	{
		if (pingNumber == m_gamePingNumber)
		{
			// update the opponents time taken
			UpdateDebugMessageList("Completed Peer secondsTaken : " + secondTaken);
			// The opponent's time is also stored in PlayerPrefs, where disconnect handling and
			// MultiPlayerReChallenge read it.
			m_opponentTimeTakenToComplete = secondTaken;
			PreviewLabs.PlayerPrefs.SetFloat("OpponentDuration", secondTaken);
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
	
	public void OnMultiPlayerGameProgressStatusMessage(int pingNumber, int progress)
	{
		if (pingNumber == m_gamePingNumber)
		{
		}
	}
	
	public void OnMultiPlayerGamePingMessage(int pingNumber)
	{
		// Any ping, whatever its number, counts as proof the connection is alive for
		// SendPingMessage's 10-second check.
		m_lastPingTime = Time.time;
		if (pingNumber == m_gamePingNumber)
		{
			// if ping number matches, its valid message
			if (!m_bRandomNumberSent)
			{
				MPServices.Instance.PassMessageData(m_multiPlayerRoomId, MultiPlayerMessages.GetSendRandomNumberMessage
						(m_gamePingNumber, m_multiPlayerGameRandomNumber));
				// The random number is sent only once per game, in answer to the first matching
				// ping.
				m_bRandomNumberSent = true;
			}
		}
	}
	
	void SendPingMessage()
	{
		// Reports a connection problem only if the opponent has not already finished and no ping
		// has arrived for over 10 s; otherwise it pings again. It keeps running every 0.5 s after
		// game over, but the problem screen appears only once.
		if (PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f) <= 0 && (Time.time - m_lastPingTime > 10.0f))
		{
			ShowConnectionProblemScreen();
		}
		else
		{
			MPServices.Instance.PassMessageData(m_multiPlayerRoomId, MultiPlayerMessages.GetSendPingMessage(m_gamePingNumber));
		}
	}
	
	public void MultiPlayerReChallenge()
	{
		float myDuration = PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0.0f);
		float opponentDuration = PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f);
		
		// A rematch needs both durations to be non-negative, meaning neither side left; it reloads
		// GamePlay with the same room, which Start then picks up.
		if (myDuration >= 0 && opponentDuration >= 0)
		{
			PreviewLabs.PlayerPrefs.SetBool("MultiPlayerGame", true);
			PreviewLabs.PlayerPrefs.SetString("MultiPlayerRoomId", m_multiPlayerRoomId);
			
			PreviewLabs.PlayerPrefs.Flush();
			Application.LoadLevel("GamePlay");
		}
		else
		{
			Instantiate(m_multiPlayerConnectionProblemPrefab, m_multiPlayerConnectionProblemPrefab.transform.position, m_multiPlayerConnectionProblemPrefab.transform.rotation);
		}
	}
	
	public void LeavingGame()
	{
		// Only a multiplayer game has a room id to leave.
		if (m_multiPlayerRoomId.Length > 0)
		{
			MPServices.Instance.LeaveRoom(m_multiPlayerRoomId);
			MPServices.Instance.SetDelegateClass(string.Empty);
		}
	}
	#endregion
		
	// Level Creation Features
	public void CreateNewTileFromElementsHolder(TileType type, Vector3 position)
	{
		// Searches the first 25 prefabs for one of the requested type, creates it at the given
		// position and makes it the tile being dragged.
		for (int i = 0; i < 25; i++)
		{
			GameObject prefab = null;
			if (m_levelsPack == 1)
			{
				prefab = m_prefabs4x4[i];
			}
			
			Tile prefabType = prefab.GetComponent<Tile>();
			if (prefabType.m_type == type)
			{
				// create this one and place it, enable m_currentAddMovingTile
				m_currentAddMovingTile = (GameObject)Instantiate(prefab, position, prefab.transform.rotation);
				DisableSphereChilds(m_currentAddMovingTile);
				tileNameCounter++;
				m_currentAddMovingTile.name = "Tile_" + tileNameCounter;
				m_previousPos = position;
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Removing the tile by name first lets an already-placed tile be dropped again without being
	/// counted twice.
	/// </summary>
	private void AddMovingTile(GameObject tile)
	{
		// remove this from the list(for adding it orignally already)
		for (int i = 0; i < m_tiles.Count; i++)
		{
			GameObject go = (GameObject)m_tiles[i];
			if (go.name == tile.name)
			{
				// remove from this position
				m_tiles.RemoveAt(i);
				break;
			}
		}
		
		bool bDroppedProperly = false;
		
		for (int i = 0; i < m_dummyTiles.Count; i++)
		{
			GameObject dummyTile = (GameObject)m_dummyTiles[i];
			Vector3 gridPos = dummyTile.transform.position;
			gridPos.y = tile.transform.position.y;
			// The first grid cell whose centre, raised to the tile's height, lies inside the
			// tile's render bounds is the drop target.
			if (tile.renderer.bounds.Contains(gridPos))
			{
				// test whether or not there is no tile already there
				bool bExistinTile = false;
				
				for (int j = 0; j < m_tiles.Count; j++)
				{
					GameObject go = (GameObject)m_tiles[j];
					if (go.name != tile.name)
					{
						Tile goData = go.GetComponent<Tile>();
						if (goData.m_row == dummyTile.GetComponent<Tile>().m_row &&
						    goData.m_col == dummyTile.GetComponent<Tile>().m_col)
						{
							bExistinTile = true;
							break;
						}
					}
				}
				
				if (!bExistinTile)
				{
					tile.transform.position = gridPos;
					tile.GetComponent<Tile>().m_row = dummyTile.GetComponent<Tile>().m_row;
					tile.GetComponent<Tile>().m_col = dummyTile.GetComponent<Tile>().m_col;
					m_tiles.Add(tile);
					bDroppedProperly = true;
				}
				
				// Only the first covered cell is tried; if it is occupied the drop fails.
				break;
			}
		}
		
		// A tile dropped off the grid or onto an occupied cell is destroyed, even one that had
		// already been placed.
		if (!bDroppedProperly)
		{
			DestroyObject(tile);
		}		
	}
	
	private void CheckSwipe(Vector3 startSwipePos, Vector3 currPos)
	{
		// play some sounds on successful swap of two tiles
		if (m_currentSlidingTile == null)
		{
			return;
		}
		
		// now check whether this swipe was at least a minimum distance, if test passes, save the tile position
		if (Mathf.Abs(Vector3.Distance(startSwipePos, currPos)) > 1.0f)
		{
			Debug.Log("startSwipePos:" + startSwipePos + "  currPos: " + currPos);
			// check for the direction whether this swipe was done in what direction
			float x = Mathf.Abs(startSwipePos.x - currPos.x);
			float y = Mathf.Abs(startSwipePos.z - currPos.z);
			
			Tile tileTypeScript = m_currentSlidingTile.GetComponent<Tile>();
			int row = tileTypeScript.m_row;
			int col = tileTypeScript.m_col;
			
			TileSlideInfo slideInfo = new TileSlideInfo();
			slideInfo.m_row1 = row;
			slideInfo.m_col1 = col;
			
			// The larger of the x and z movement decides the axis. Moving toward lower z raises
			// the row, matching the dummy grid, where row 0 is at the highest z.
			if (x > y) // X Swipe, left or right
			{
				if ((startSwipePos.x - currPos.x) > 0)
				{
					// Swipe Left
					Debug.Log("Swipe Left");
					// At a board edge the row or col does not change, so the tile returns to its
					// own cell, and in stage 2 a slide with equal source and target is recorded.
					if (col > 0)
					{
						col--;
					}
				}
				else
				{
					// Swipe Right
					Debug.Log("Swipe right");
					if (col < m_currentGameMaxMatrixSize-1)
					{
						col++;
					}
				}
			}
			else
			{
				if ((startSwipePos.z - currPos.z) > 0)
				{
					// Swipe Backwards
					Debug.Log("Swipe backwards");
					if (row < m_currentGameMaxMatrixSize-1)
					{
						row++;
					}
				}
				else
				{
					// Swipe Forward
					Debug.Log("Swipe forward");
					if (row > 0)
					{
						row--;
					}
				}
			}
			
			
			// Check if the new movement location is already occupiedor not
			for (int i = 0; i < m_tiles.Count; i++)
			{
				GameObject go = (GameObject)m_tiles[i];
			
				if (go.name != m_currentSlidingTile.name)
				{
					Tile otherTileType = go.GetComponent<Tile>();
				
					if (otherTileType.m_row == row && otherTileType.m_col == col)
					{
						// can't move here, bail out
						Debug.Log("Swipe Not Allowed");
						// Returning here keeps the tile held with its collider off; TouchUpAt or
						// TouchCanceled re-enables it.
						return;
					}
				}
			}
			
			slideInfo.m_row2 = row;
			slideInfo.m_col2 = col;
			
			// Just check whcih valid place on the dummy grid to move and whether its valid to move there or not
			bool bMovingPositionThere = false;
			for (int i = 0; i < m_dummyTiles.Count; i++)
			{
				GameObject tempGo = (GameObject)m_dummyTiles[i];
				Tile tileInfo = tempGo.GetComponent<Tile>();
				
				if (row == tileInfo.m_row && col == tileInfo.m_col)
				{
					Vector3 position = tempGo.transform.position;
					position.y = m_currentSlidingTile.transform.position.y;
					m_currentSlidingTile.transform.position = position;
					tileTypeScript.m_row = row;
					tileTypeScript.m_col = col;
					
					// Slides are recorded only in creation stage 2; in play mode the stage stays
					// 0.
					if(m_stageCreationLevel == 2)
					{
						// only when in delete level phase, start saving these slide infos
						m_tileSlideInfos.Add(slideInfo);
					}
					bMovingPositionThere = true;
					break;
				}
			}
			
			if (bMovingPositionThere)
			{
				if (SoundManager.IsSoundEnabled())
				{
					AudioSource.PlayClipAtPoint(m_slideAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				}
				// A moved tile may open or close the route, so the sphere queue is rebuilt from
				// the ball's current target.
				UpdatePlayerPath();
			}
			else
			{
				Debug.Log("Something Serious Error. Address it immediately");
			}
			
			// enable its collider back again(because was turned off on touch down)
			m_currentSlidingTile.collider.enabled = true;
			// Clearing the held tile limits each touch to a single slide.
			m_currentSlidingTile = null;
		}
	}
	
	/// <summary>
	/// Zeroes the matrix, clears the frozen-tile list and recorded slides, and destroys every
	/// placed tile; dummy cells and holder tiles are left alone.
	/// </summary>
	private void ResetMatrix()
	{
		for (int i = 0; i < m_matrixSize; i++)
		{
			for (int j = 0; j < m_matrixSize; j++)
			{
				m_matrix[i][j] = 0;
			}
		}
		
		m_tilesPath.Clear();
		m_tileSlideInfos.Clear();

		// remove all the tiles from the
		while (m_tiles.Count > 0)
		{
			GameObject go = (GameObject)m_tiles[0];
			m_tiles.RemoveAt(0);
			
			DestroyObject(go);
		}

		// Level Creation only
		if (m_bCreateLevel)
		{
			m_stageCreation1Button.SetActive(true);
			m_stageCreation2Button.SetActive(false);
			m_stageCreation3Button.SetActive(false);
		}
	}	
	
	void TimeOut()
	{
		// Proceeds only after the countdown has been switched off by pushing the value above the
		// marker, whether by Update or by AutoSolvePuzzle.
		if (m_timeOutSeconds <= 88888888.0f)
		{
			return;
		}
		
		// The alarm blinks for 2 seconds only when the ball was still held, so it does not replay
		// once rolling has started.
		if (m_bPauseBallScrolling)
		{
			// Star the blinking alarm
			m_Alarm.GetComponent<SpriteSheetAnimation>().enableAnimation = true;
			Invoke("StopAlarm", 2);
			
			if (SoundManager.IsSoundEnabled())
			{
				AudioSource.PlayClipAtPoint(m_AlarmAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
			}	
		}
		
		m_bPauseBallScrolling = false;
		SetPlayerVelocity(m_nextDirectionalSphere != null ? 
				m_nextDirectionalSphere.transform.position : m_player.transform.position);
	}
	
	void StopAlarm()
	{
		m_Alarm.GetComponent<SpriteSheetAnimation>().enableAnimation = false;
	}
	
	/// <summary>
	/// Despite the name, spheres are not disabled: every child tagged DirSphere, the root included,
	/// is raised 0.15 units and drawn only when the debug flag is on.
	/// </summary>
	void DisableSphereChilds(GameObject go)
	{
		Transform[] children  = go.GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++)
		{
			GameObject child = children[i].gameObject;
	
			if (child.tag == "DirSphere")
			{
				Vector3 sphPos = child.transform.position;
				sphPos.y = sphPos.y + 0.15f;
				child.transform.position = sphPos;
				child.renderer.enabled = m_bEnableDirSpheres;
			}
		}
	}
	#region AutoSolve Feature

	/// <summary>
	/// Saved levels hold the layout after the recorded slides, so undoing those slides from last to
	/// first rebuilds the layout as it was before stage 2.
	/// </summary>
	IEnumerator AutoSolvePuzzle()
	{
		if (SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_autoCompleteStartedAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
		}


		// Switching the countdown off here keeps TimeOut from starting the ball while tiles are
		// moving.
		m_timeOutSeconds = 100000000.0f;
		m_timeoutTM.text = "-- Secs";
		m_timeoutShadowTM.text = m_timeoutTM.text;
		
		
		
		m_bPauseBallScrolling = true;
		
		SetPlayerVelocity(m_nextDirectionalSphere != null ? 
				m_nextDirectionalSphere.transform.position : m_player.transform.position);
		
		// 6) reposition all existing tiles on their respective grid positions
		for (int i = 0; i < m_tiles.Count; i++)
		{
			GameObject tile = (GameObject)m_tiles[i];
			Tile tileInfo = tile.GetComponent<Tile>();
			for (int nextIndex = 0; nextIndex < m_dummyTiles.Count; nextIndex++)
			{
				GameObject dummyTile = (GameObject)m_dummyTiles[nextIndex];
				Tile dummyTileInfo = dummyTile.GetComponent<Tile>();
				
				if (tileInfo.m_row == dummyTileInfo.m_row && tileInfo.m_col == dummyTileInfo.m_col)
				{
					Vector3 dummyPos = dummyTile.transform.position;
					dummyPos.y = tile.transform.position.y;
					
					tile.transform.position = dummyPos;
					break;
				}
			}
		}
		
		// 7) Animating those moving pieces one by one
		Debug.Log("m_tileSlideInfos.Count : " + m_tileSlideInfos.Count);
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.zero;
		// Each slide is undone by finding the tile now at row2/col2 and moving it back to
		// row1/col1.
		for (int slideInfoIndex = m_tileSlideInfos.Count-1; slideInfoIndex >= 0; slideInfoIndex--)
		{
			TileSlideInfo slideInfo = (TileSlideInfo)m_tileSlideInfos[slideInfoIndex];
			
			
			// Find the GameObject at the location, row2, col2
			GameObject animatingTile = null;
			Tile animatingTileTileInfo = null;
			
			for (int i = 0; i < m_tiles.Count; i++)
			{
				GameObject tile = (GameObject)m_tiles[i];
				Tile tileInfo = tile.GetComponent<Tile>();
				if (tileInfo.m_row == slideInfo.m_row2 && tileInfo.m_col == slideInfo.m_col2)
				{
					animatingTile = tile;
					animatingTileTileInfo = tileInfo;
					break;
				}
			}
			
			if (animatingTile == null)
			{
				Debug.Log("Some problem with either level creation or auto animate logic"); 
			}
			
			// find the grid position at the location row1, col1
			from = animatingTile.transform.position;
			for (int i = 0; i < m_dummyTiles.Count; i++)
			{
				GameObject dummyTile = (GameObject)m_dummyTiles[i];
				Tile dummyTileInfo = dummyTile.GetComponent<Tile>();
				if (slideInfo.m_row1 == dummyTileInfo.m_row && slideInfo.m_col1 == dummyTileInfo.m_col)
				{
					to = dummyTile.transform.position;
					to.y = animatingTile.transform.position.y;
					break;
				}
			}
			
			// The tile's row and col are updated before the animation, so later lookups already
			// see it at its restored cell.
			animatingTileTileInfo.m_row = slideInfo.m_row1;
			animatingTileTileInfo.m_col = slideInfo.m_col1;

			float startTime = Time.time;
			float animatingTime = 0.5f;
			
			while (true)
			{
				float fracComplete = (Time.time - startTime) / animatingTime;
				if (fracComplete > 1.0f)
				{
					break;
				}
				
				// Vector3.Slerp interpolates the positions as directions from the world origin, so
				// the tile follows an arc over 0.5 s, updated every 0.05 s, and is then set
				// exactly on its cell.
				animatingTile.transform.position = Vector3.Slerp(from, to, fracComplete);
				yield return new WaitForSeconds(0.05f);
			}
			
			animatingTile.transform.position = to;			
		}
		
		// Once every slide is undone the ball is released, the route is rebuilt over the restored
		// layout, and the ball is aimed at its target.
		m_bPauseBallScrolling = false;
		UpdatePlayerPath();
		SetPlayerVelocity(m_nextDirectionalSphere != null ? 
				m_nextDirectionalSphere.transform.position : m_player.transform.position);
	}
	
	#endregion
	/// <summary>
	/// Shown once; the ball is stopped before any screen appears.
	/// </summary>
	private void ShowLevelCompleted()
	{
		if (m_bGameOver)
		{
			return;
		}
		
		m_bGameOver = true;
		m_player.rigidbody.velocity = Vector3.zero;
		m_player.rigidbody.angularVelocity = Vector3.zero;

		if (SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_levelCompletedAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
		}
		
		if (m_bMultiPlayerMode)
		{
			m_gameCompletedTime = Time.time;
			// Completion time is measured from when the multiplayer level arrived; it is stored,
			// sent to the opponent, and the multiplayer result screen replaces the single-player
			// one.
			float secondsTaken = m_gameCompletedTime - m_gameStartTime;
			PreviewLabs.PlayerPrefs.SetFloat("MyDuration", secondsTaken);
			PreviewLabs.PlayerPrefs.Flush();
			MPServices.Instance.PassMessageData(m_multiPlayerRoomId, MultiPlayerMessages.GetGameCompletedMessage(m_gamePingNumber, secondsTaken));
			Instantiate(m_multiPlayerLevelCompletedPrefab, m_multiPlayerLevelCompletedPrefab.transform.position, m_multiPlayerLevelCompletedPrefab.transform.rotation);
			return;
		}
		
		Instantiate(m_LevelCompletedScreen, m_LevelCompletedScreen.transform.position, m_LevelCompletedScreen.transform.rotation);
	}
	
	/// <summary>
	/// Public, and guarded by the same game-over flag as completion, so a level cannot be both
	/// failed and completed.
	/// </summary>
	public void ShowLevelFailed()
	{
		if (m_bGameOver)
		{
			return;
		}
		m_bGameOver = true;
		m_player.rigidbody.velocity = Vector3.zero;
		m_player.rigidbody.angularVelocity = Vector3.zero;
		
		if (SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_levelFailedAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
		}
		
		Instantiate(m_LevelFailedScreen, m_LevelFailedScreen.transform.position, m_LevelFailedScreen.transform.rotation);
	}

	#region Auto Play
	/// <summary>
	/// Shows the hint count on its text label.
	/// </summary>
	private void updateAutoplay()
	{
		m_AutoplayTM.text = "" + m_AutoPlayNum;
	}
	#endregion
}
