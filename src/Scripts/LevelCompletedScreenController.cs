/*
 * Runs the level-complete screen. On start it registers itself with a TGCustomAds object,
 * schedules a full-screen ad check and may grant a free hint; each frame it then routes Escape,
 * Backspace and button taps to scene loads, rating or sharing. Ad callbacks from TGCustomAds set
 * m_bPause, which stops all input while a custom ad is shown. The static counters persist across
 * scene loads, so ad frequency and replay counts span several completed levels.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelCompletedScreenController : MonoBehaviour
{
	/// <summary>
	/// Counts Replay and Next presses; it wraps to 0 on reaching 2, or on every press when the pack
	/// is 3 or higher.
	/// </summary>
	private static int m_levelsCompleted = 0;
	/// <summary>
	/// Starting at 100 means the first ShowAds call counts 101, so an ad shows on the first
	/// completion unless the interval exceeds 101.
	/// </summary>
	private static int m_adsShowCount = 100;

	public GameObject m_freeHintsScreenPrefab;

	private TGCustomAds m_customAds;
	private int m_nextscreen;

	private bool m_bPause=false;

    // Use this for initialization
    void Start()
    {
		// Custom Ads
		GameObject obj = GameObject.FindGameObjectWithTag("TGCustomAds");
		m_customAds = obj == null ? null : obj.GetComponent<TGCustomAds>();
		if(m_customAds != null)
		{
			// Registers this object to receive the TGCustomAds callbacks at the end of the class;
			// OnDisable unregisters it.
			m_customAds.SetDelegate(gameObject);
		}

		Invoke("ShowAds", 1.0f);
		// A pending unlock flag is consumed once, and every second unlock resets the counter and
		// grants a hint after 0.5 s. Example: the counter goes from 0 to 1 (nothing), then from 1
		// to 2, which resets it to 0 and schedules AddFreeHints.
		if(PlayerPrefs.GetBool("NewLevelUnlocked", false))
		{
			PlayerPrefs.SetBool("NewLevelUnlocked", false);
			int MySinglePlayerGamePlayed = PlayerPrefs.GetInt("MySinglePlayerGamePlayed", 0);
			MySinglePlayerGamePlayed++;
			PlayerPrefs.SetInt("MySinglePlayerGamePlayed", MySinglePlayerGamePlayed);
			if(MySinglePlayerGamePlayed >= 2)
			{
				PlayerPrefs.SetInt("MySinglePlayerGamePlayed", 0);
				Invoke("AddFreeHints", 0.5f);
			}
			PlayerPrefs.Flush();
		}
    }

	void ShowAds()
	{
		m_adsShowCount++;
		// Example with an interval of 3: counts go 101 (show, reset to 0), then 1, 2, 3 (show), so
		// after the first ad one appears every third time this screen starts. With no TGCustomAds
		// object, no ad is shown.
		if(m_customAds != null && m_adsShowCount >= m_customAds.GetFullScreenIntervalCount())
		{
			m_adsShowCount = 0;
			HZInterstitialAd.show("default");
		}
	}

	void OnDisable()
	{
		if(m_customAds != null)
		{
			m_customAds.SetDelegate(null);
		}
	}

	void AddFreeHints()
	{
		Unibiller.CreditBalance("Hints", 1);
		// The hint is credited before the screen is built, so the displayed total already includes
		// it.
		GameObject freeHintsScreenPrefabObject = (GameObject)Object.Instantiate(m_freeHintsScreenPrefab, m_freeHintsScreenPrefab.transform.position, m_freeHintsScreenPrefab.transform.rotation);
		FreeHintsEarnedScreenController script = freeHintsScreenPrefabObject.GetComponent<FreeHintsEarnedScreenController>();
		script.m_totalNumberHintsTM.text = "Hints: " + Unibiller.GetCurrencyBalance("Hints");
		script.m_numberOfHintsEarnedTM.text = "1 free Hint";
		script.m_reasonLine1TM.text = "for unlocking";
		script.m_reasonLine2TM.text = "2 games";
		script.m_dialog.animation.Play("FreeHintsScreenAnimation1");
	}
	
    // Update is called once per frame
    void Update()
    {
		// While a custom full-screen ad is showing, all keys and touches are ignored.
		if(m_bPause)
		{
			return;
		}
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
		{
			Application.LoadLevel("LevelSelection");
			return;
		}
	    HandleTouchActions();
    }
	
	void HandleTouchActions()
	{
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
				Debug.Log("Tapped On Button");
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				if(bs.m_bPressed)
				{
					// Read for every pressed button; the pack number feeds the counter reset rule
					// and the share lookup.
					int LevelsPack = PlayerPrefs.GetInt("LevelsPack", 1);
					if(hit.transform.name == "MenuButton")
					{
						m_nextscreen=1;
						Application.LoadLevel("Menu");
						return;
					}
					else if(hit.transform.name == "RateButton")
					{
						// There is no return here or in the Replay, Share and in-range Next
						// branches, so the release loop below still runs.
						Utilities.GotoRating();
					}
					else if(hit.transform.name == "ReplayButton")
					{
						m_levelsCompleted++;
						if(m_levelsCompleted >= 2 || LevelsPack >= 3)
						{
							m_levelsCompleted = 0;
						}
						int selectedlevel = PlayerPrefs.GetInt("selectedlevel", 1);
						PlayerPrefs.SetInt("selectedlevel", selectedlevel);

						m_nextscreen=2;
						Application.LoadLevel("GamePlay");
					}
					else if(hit.transform.name == "ShareButton")
					{
						int levelInPack = PlayerPrefs.GetInt("LevelsCompletedInPack" + LevelsPack, 0);
						string packName = string.Empty;
						switch(LevelsPack)
						{
							case 1: packName = "Beginners";break;
							case 2: packName = "Medium";break;
							case 3: packName = "Hard";break;
							case 4: packName = "Expert";break;
							case 5: packName = "OutOfBox";break;
						}
						Utilities.Share("I completed Level " + levelInPack + " in Roll Me ");
					}
					else if(hit.transform.name == "NextButton")
					{
						int selectedlevel = PlayerPrefs.GetInt("selectedlevel", 1);
						selectedlevel++;
						// There are 1000 levels now
						if(selectedlevel <= 1000)
						{
							PlayerPrefs.SetInt("selectedlevel", selectedlevel);
							PlayerPrefs.Flush();
							m_levelsCompleted++;
							if(m_levelsCompleted >= 2 || LevelsPack >= 3)
							{
								m_levelsCompleted = 0;
							}
							m_nextscreen=2;
							Application.LoadLevel("GamePlay");
						}
						else
						{
							AdsPlugin.Instance.ShowInterstitial();
							Application.LoadLevel("LevelSelection");
						}
					}
				}
			}
		}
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

	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
	}

	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
		m_bPause = true;
	}

	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
		m_bPause = false;
	}
}
