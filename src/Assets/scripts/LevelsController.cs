/*
 * Runs a paged level picker for the pack stored under LevelsPack, showing 24 of 1000 levels per
 * page. Two button groups take turns: the shown page is filled into the current group while the
 * other stays hidden, and paging swaps them and refills. Each button's image shows whether its
 * level is completed, next to play or locked, based on the LevelsCompletedInPack count. Tapping an
 * open level stores it and loads GamePlay after a short delay. A locked level pauses input behind
 * a locked-screen prefab. While enabled, the object's name is registered with MPServices, and
 * public On... handlers receive its events.
 */
using System;
using PreviewLabs;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelsController : MonoBehaviour
{
	public float m_distanceBetweenLevelScreens = 1f;

	/// <summary>
	/// Set while the left mouse button is held, so HandleTouchActions calls TouchMovedAt every
	/// frame of the drag.
	/// </summary>
	private bool m_bTrackMouse;

	private float previousX = -100f;

	private float m_touchStartX = -100f;

	private float m_xStartX;

	public AudioClip m_buttonAudioClip;

	/// <summary>
	/// The button pressed by the last TouchDownAt. It is released again in TouchUpAt after a level
	/// tap and in TouchCanceled.
	/// </summary>
	private GameObject m_button;

	public GameObject[] m_levelImages;

	public GameObject m_loadingScreenPrefab;

	public Texture2D m_completedImage;

	public Texture2D m_incompleteImage;

	public Texture2D m_lockedImage;

	public GameObject m_lockedScreenPrefab;

	public Texture2D m_emptyStar;

	public Texture2D m_fullStar;

	public GameObject m_packageTitle;

	public Texture2D m_beginnerPackageTitleTexture;

	public Texture2D m_mediumPackageTitleTexture;

	public Texture2D m_hardPackageTitleTexture;

	public Texture2D m_expertPackageTitleTexture;

	public Texture2D m_outOfBoxPackageTitleTexture;

	public GameObject m_incomingGameRequestDisplay;

	public GameObject m_ratingScreenPrefab;

	/// <summary>
	/// While true, Update ignores Escape and all input. It is set when the locked screen appears
	/// and cleared by ContinueFromPausedState.
	/// </summary>
	private bool m_bPause;

	/// <summary>
	/// First level number on the shown page; it is always 1 more than a multiple of 24.
	/// </summary>
	private int m_currentStartNumber = 1;

	private float m_movingSpeed = 0.02f;

	private GameObject m_currentLevelImageGroup;

	/// <summary>
	/// The hidden group; LoadNext and LoadPrevious swap it with the current one.
	/// </summary>
	private GameObject m_otherLevelImageGroup;

	/// <summary>
	/// Count of completed levels in this pack, read once in Start and used for every page's images.
	/// </summary>
	private int m_completedLevelNumber;

	/// <summary>
	/// Highest level number; slots past it show "---".
	/// </summary>
	private int m_maxLevelNumber = 1000;

	private void Start()
	{
		int levelsPack = PlayerPrefs.GetInt("LevelsPack", 1);
		int currentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
		// Pack numbers outside 1 to 5 leave the title's texture as it is.
		switch (levelsPack)
		{
		case 1:
			m_packageTitle.renderer.material.mainTexture = m_beginnerPackageTitleTexture;
			break;
		case 2:
			m_packageTitle.renderer.material.mainTexture = m_mediumPackageTitleTexture;
			break;
		case 3:
			m_packageTitle.renderer.material.mainTexture = m_hardPackageTitleTexture;
			break;
		case 4:
			m_packageTitle.renderer.material.mainTexture = m_expertPackageTitleTexture;
			break;
		case 5:
			m_packageTitle.renderer.material.mainTexture = m_outOfBoxPackageTitleTexture;
			break;
		}
		m_completedLevelNumber = PlayerPrefs.GetInt("LevelsCompletedInPack" + levelsPack, 0);
		Debug.Log("LevelsPack ........... " + levelsPack);
		Debug.Log("Pack selected ........... LevelsCompletedInPack" + levelsPack);
		// Opens on the page holding the next level to play: 23 completed gives 23 / 24 * 24 + 1 =
		// 1, while 24 or 30 completed gives 25.
		m_currentStartNumber = m_completedLevelNumber / 24 * 24 + 1;
		m_currentLevelImageGroup = m_levelImages[0];
		m_otherLevelImageGroup = m_levelImages[1];
		m_otherLevelImageGroup.SetActive(false);
		m_currentLevelImageGroup.transform.position = new Vector3(0f, m_currentLevelImageGroup.transform.position.y, m_currentLevelImageGroup.transform.position.z);
		// Buttons are found by the names Button1 to Button24 under the group.
		for (int i = 0; i < 24; i++)
		{
			GameObject levelButton = m_currentLevelImageGroup.transform.Find("Button" + (i + 1)).gameObject;
			// Gives each button its own copy of its material before its images are set.
			levelButton.renderer.material = new Material(levelButton.renderer.material);
			if (m_currentStartNumber + i <= m_maxLevelNumber)
			{
				levelButton.GetComponent<LevelButton>().SetText(string.Empty + (m_currentStartNumber + i));
				levelButton.GetComponent<LevelButton>().m_levelNumber = m_currentStartNumber + i;
			}
			else
			{
				levelButton.GetComponent<LevelButton>().SetText("---");
				// -1 marks an empty slot; TouchUpAt acts only on numbers above 0.
				levelButton.GetComponent<LevelButton>().m_levelNumber = -1;
			}
			SetImageForLevelButton(levelButton, m_currentStartNumber + i, m_completedLevelNumber);
		}
		GameObject levelsGroupTitle = m_currentLevelImageGroup.transform.Find("LevelsGroupTitle").gameObject;
		// On the last page, which starts at 985, this caps the title at "(985-1000) of 1000",
		// while slots 1001 to 1008 show "---".
		int lastLevelNumber = ((m_currentStartNumber + 23 <= m_maxLevelNumber) ? (m_currentStartNumber + 23) : m_maxLevelNumber);
		levelsGroupTitle.GetComponent<TextMesh>().text = "(" + m_currentStartNumber + "-" + lastLevelNumber + ") of " + m_maxLevelNumber;
	}

	private void LoadNext()
	{
		// From 985, 985 + 24 = 1009 is over 1000, so paging forward stops at the last page.
		if (m_currentStartNumber + 24 <= m_maxLevelNumber)
		{
			m_currentStartNumber += 24;
			GameObject currentLevelImageGroup = m_currentLevelImageGroup;
			m_currentLevelImageGroup = m_otherLevelImageGroup;
			m_otherLevelImageGroup = currentLevelImageGroup;
			reload();
		}
	}

	private void LoadPrevious()
	{
		// From 25 this goes back to 1. From 1, 1 - 24 is not above 0, so nothing changes.
		if (m_currentStartNumber - 24 > 0)
		{
			m_currentStartNumber -= 24;
			GameObject currentLevelImageGroup = m_currentLevelImageGroup;
			m_currentLevelImageGroup = m_otherLevelImageGroup;
			m_otherLevelImageGroup = currentLevelImageGroup;
			reload();
		}
	}

	/// <summary>
	/// Repeats Start's fill of the buttons and title for the newly current group, so the two have
	/// to stay in step.
	/// </summary>
	private void reload()
	{
		// After the swap, shows the current group, hides the other and moves the shown one back to
		// x = 0.
		m_currentLevelImageGroup.SetActive(true);
		m_otherLevelImageGroup.SetActive(false);
		m_currentLevelImageGroup.transform.position = new Vector3(0f, m_currentLevelImageGroup.transform.position.y, m_currentLevelImageGroup.transform.position.z);
		for (int i = 0; i < 24; i++)
		{
			GameObject levelButton = m_currentLevelImageGroup.transform.Find("Button" + (i + 1)).gameObject;
			levelButton.renderer.material = new Material(levelButton.renderer.material);
			if (m_currentStartNumber + i <= m_maxLevelNumber)
			{
				levelButton.GetComponent<LevelButton>().SetText(string.Empty + (m_currentStartNumber + i));
				levelButton.GetComponent<LevelButton>().m_levelNumber = m_currentStartNumber + i;
			}
			else
			{
				levelButton.GetComponent<LevelButton>().SetText("---");
				levelButton.GetComponent<LevelButton>().m_levelNumber = -1;
			}
			SetImageForLevelButton(levelButton, m_currentStartNumber + i, m_completedLevelNumber);
		}
		GameObject levelsGroupTitle = m_currentLevelImageGroup.transform.Find("LevelsGroupTitle").gameObject;
		int lastLevelNumber = ((m_currentStartNumber + 23 <= m_maxLevelNumber) ? (m_currentStartNumber + 23) : m_maxLevelNumber);
		levelsGroupTitle.GetComponent<TextMesh>().text = "(" + m_currentStartNumber + "-" + lastLevelNumber + ") of " + m_maxLevelNumber;
	}

	private void SetImageForLevelButton(GameObject levelButton, int levelNumber, int completedLevelNumber)
	{
		// With 5 completed, levels 1 to 5 get the completed image, level 6 the incomplete image,
		// and levels 7 onward the locked image.
		if (levelNumber <= completedLevelNumber)
		{
			levelButton.GetComponent<ButtonState>().m_texture1 = m_completedImage;
			levelButton.GetComponent<ButtonState>().m_texture2 = m_completedImage;
		}
		else if (levelNumber == completedLevelNumber + 1)
		{
			levelButton.GetComponent<ButtonState>().m_texture1 = m_incompleteImage;
			levelButton.GetComponent<ButtonState>().m_texture2 = m_incompleteImage;
		}
		else
		{
			levelButton.GetComponent<ButtonState>().m_texture1 = m_lockedImage;
			levelButton.GetComponent<ButtonState>().m_texture2 = m_lockedImage;
		}
		levelButton.GetComponent<ButtonState>().SetState(1);
	}

	private void BackAction()
	{
		// Clears the name OnEnable registered with MPServices before leaving for the Menu scene.
		MPServices.Instance.SetDelegateClass(string.Empty);
		Application.LoadLevel("Menu");
	}

	private void OnEnable()
	{
		// Registers this GameObject's name with MPServices while the screen is active.
		MPServices.Instance.SetDelegateClass(name);
	}

	private void Update()
	{
		if (!m_bPause)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				BackAction();
			}
			else
			{
				HandleTouchActions();
			}
		}
	}

	private void HandleTouchActions()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
		{
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					TouchMovedAt(Input.GetTouch(0).position);
				}
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(0).position);
				}
				if (Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else
		{
			// On release, m_bTrackMouse is cleared right after TouchUpAt, so a click's last frame
			// sends no move.
			if (Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);
				m_bTrackMouse = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
				m_bTrackMouse = false;
			}
			if (m_bTrackMouse)
			{
				TouchMovedAt(Input.mousePosition);
			}
		}
	}

	private void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f) && hitInfo.transform.tag == "Button")
		{
			if (SoundManager.IsSoundEnabled())
			{
				AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0f, 0f, Camera.main.transform.position.z));
			}
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			for (int i = 0; i < buttons.Length; i++)
			{
				if (hitInfo.transform.name == buttons[i].name)
				{
					buttons[i].GetComponent<ButtonState>().TouchDown();
					// Remembered so the same button can be released after a level tap or a cancel.
					m_button = buttons[i];
					break;
				}
			}
		}
	}

	private void TouchMovedAt(Vector3 position)
	{
	}

	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f) && hitInfo.transform.tag == "Button")
		{
			// Only the back button needs ButtonState.m_bPressed; Next and Previous change the page
			// on any release over them.
			if (hitInfo.transform.name == "BackButton")
			{
				if (hitInfo.transform.GetComponent<ButtonState>().m_bPressed)
				{
					BackAction();
				}
			}
			else if (hitInfo.transform.name == "NextButton")
			{
				LoadNext();
			}
			else if (hitInfo.transform.name == "PreviousButton")
			{
				LoadPrevious();
			}
			else
			{
				LevelButton levelButton = hitInfo.transform.GetComponent<LevelButton>();
				// Non-level buttons have no LevelButton, and empty slots carry -1, so neither does
				// anything here.
				if (levelButton != null && levelButton.m_levelNumber > 0)
				{
					int levelsPack = PlayerPrefs.GetInt("LevelsPack", 1);
					int currentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
					// Read again from PlayerPrefs here instead of taken from
					// m_completedLevelNumber.
					int levelsCompleted = PlayerPrefs.GetInt("LevelsCompletedInPack" + levelsPack, 0);
					int levelNumber = levelButton.m_levelNumber;
					// With 5 completed, level 6 or below starts. Level 7 or above opens the locked
					// screen and pauses input until ContinueFromPausedState is called.
					if (levelNumber > levelsCompleted + 1)
					{
						m_bPause = true;
						UnityEngine.Object.Instantiate(m_lockedScreenPrefab, m_lockedScreenPrefab.transform.position, m_lockedScreenPrefab.transform.rotation);
					}
					else
					{
						PlayerPrefs.SetInt("ShowHelp", 1);
						PlayerPrefs.SetInt("selectedlevel", levelNumber);
						PlayerPrefs.Flush();
						// The loading screen appears at once while the scene load waits 0.2
						// seconds. Invoke finds StartGamePlay by its name, so renaming that method
						// breaks this call.
						Invoke("StartGamePlay", 0.2f);
						UnityEngine.Object.Instantiate(m_loadingScreenPrefab, m_loadingScreenPrefab.transform.position, m_loadingScreenPrefab.transform.rotation);
					}
					if (m_button)
					{
						m_button.GetComponent<ButtonState>().TouchUp();
					}
				}
			}
		}
		// Releases every tagged button, whether it was hit or not.
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].GetComponent<ButtonState>().TouchUp();
		}
	}

	private void TouchCanceled(Vector3 position)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].GetComponent<ButtonState>().TouchUp();
		}
		if (m_button)
		{
			m_button.GetComponent<ButtonState>().TouchUp();
		}
		m_button = null;
		m_touchStartX = -100f;
		previousX = -100f;
	}

	private void StartGamePlay()
	{
		// Clears the MPServices registration before GamePlay loads, as BackAction does for Menu.
		MPServices.Instance.SetDelegateClass(string.Empty);
		Application.LoadLevel("GamePlay");
	}

	public void ContinueFromPausedState()
	{
		m_bPause = false;
	}

	public void PlayWithNewIncomingRequest()
	{
		MPServices.Instance.AcceptWithNewInvite();
		// Plays the reverse of the animation that OnTGGPGGotInvitation starts.
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}

	private void UpdateDebugMessageList(string message)
	{
	}

	/// <summary>
	/// This and each On... handler after it forward a labelled copy of result to
	/// UpdateDebugMessageList; three of them also act on it.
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
	}

	public void OnTGGPGRoomStatusConnected(string result)
	{
		UpdateDebugMessageList("OnTGGPGRoomStatusConnected:: " + result);
		// An empty result does nothing; any other value is stored as the room id.
		if (result.Length <= 0)
		{
			return;
		}
		// Marks a fresh multiplayer game in PlayerPrefs (game 0, opponent not left) and flushes,
		// then clears the MPServices registration and loads GamePlay.
		PlayerPrefs.SetBool("MultiPlayerGame", true);
		PlayerPrefs.SetString("MultiPlayerRoomId", result);
		PlayerPrefs.SetInt("GameNumber", 0);
		PlayerPrefs.SetBool("OpponentLeft", false);
		PlayerPrefs.Flush();
		MPServices.Instance.SetDelegateClass(string.Empty);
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

	public void OnTGGPGGotInvitation(string result)
	{
		UpdateDebugMessageList("OnTGGPGGotInvitation:: " + result);
		// result goes into the display's m_name text, then IncomingGameAnimation plays.
		m_incomingGameRequestDisplay.GetComponent<IncomingGameRequestDisplayController>().m_name.text = result;
		m_incomingGameRequestDisplay.animation.Play("IncomingGameAnimation");
	}

	public void OnTGGPGGotInvitationCancelled(string result)
	{
		UpdateDebugMessageList("OnTGGPGGotInvitationCancelled:: " + result);
		m_incomingGameRequestDisplay.animation.Play("ReverseIncomingGameAnimation");
	}
}
