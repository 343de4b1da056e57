/*
 * Shows the result of a multiplayer round and handles taps on its buttons. Start formats the local
 * duration and, if the opponent's is already stored, settles the outcome at once. Otherwise Update
 * polls the stored opponent duration each frame until it turns positive. UpdateOpponentScore
 * formats the opponent time and sets m_bIntitalized to stop the polling. On a win, it also raises
 * the stored win count, grants a hint and checks achievements. Touch handling follows the same
 * press, release and reset flow, with extra actions for a new opponent, a rematch and
 * achievements.
 */
using UnityEngine;
using PreviewLabs;
using System;

public class MultiPlayerLevelCompletedScreenController : MonoBehaviour
{	
	public TextMesh m_myScoreTM;
	public TextMesh m_opponentScoreTM;
	public TextMesh m_levelTM;
	public TextMesh m_completedTM;
	private bool m_bIntitalized = false;

	public GameObject m_freeHintsScreenPrefab;
	
	/// <summary>
	/// Because it is static, this count survives scene reloads and tracks how many times this
	/// screen has started. NewOpponentButton resets it to 0 when it shows an interstitial.
	/// </summary>
	private static int m_nGames = 0;
	// Use this for initialization
	void Start ()
	{
		m_nGames++;
		float myScore = PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0.0f);
		float opponentScore = PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f);

		// Durations above 60 are shown as minutes and whole seconds: 125.678 rounds to 125.68,
		// giving mins 2 and secs 5, shown as "2:05 mins ". Up to and including 60, the rounded
		// value is shown in seconds, for example "45.12 Secs".
		double score = Math.Round (myScore, 2);
		
		if(score > 60)
		{
			int mins = (int) (score / 60.0);
			int secs = (int)(score - mins * 60);
			m_myScoreTM.text = "" + mins + ":" + secs.ToString("00") + " mins ";
		}		
		else
		{
			m_myScoreTM.text = "" + Math.Round (myScore, 2) + " Secs";
		}
		
		// A zero or missing opponent duration means the opponent has not finished yet, so the
		// outcome is left to Update.
		if(opponentScore > 0)
		{
			UpdateOpponentScore();
		}
		else
		{
			m_opponentScoreTM.text = "Waiting...";
		}
	}
	
	void AddFreeHints()
	{
		// One hint is credited before the popup is built, so the balance it shows already includes
		// it.
		Unibiller.CreditBalance("Hints", 1);
		
		// Spawns the popup at the prefab's own position and rotation, fills its texts, then starts
		// its entry animation.
		GameObject prefab = Instantiate (m_freeHintsScreenPrefab, m_freeHintsScreenPrefab.transform.position, m_freeHintsScreenPrefab.transform.rotation) as GameObject;

		FreeHintsEarnedScreenController freeHintsScreen = prefab.GetComponent<FreeHintsEarnedScreenController>();
		freeHintsScreen.m_totalNumberHintsTM.text = "Hints: " + Unibiller.GetCurrencyBalance("Hints");
		freeHintsScreen.m_numberOfHintsEarnedTM.text = "1 free Hint";
		
		freeHintsScreen.m_reasonLine1TM.text = "for every";
		freeHintsScreen.m_reasonLine2TM.text = "Win";
		
		freeHintsScreen.m_dialog.animation.Play("FreeHintsScreenAnimation1");			
	}
	
	void UpdateOpponentScore()
	{
		float myScore = PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0.0f);
		float opponentScore = PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f);
		
		double score = Math.Round (opponentScore, 2);
		
		if(score > 60)
		{
			int mins = (int) (score / 60.0);
			int secs = (int)(score - mins * 60);
			m_opponentScoreTM.text = "" + mins + ":" + secs.ToString("00") + " mins ";
		}		
		else
		{
			m_opponentScoreTM.text = "" + Math.Round (opponentScore, 2) + " Secs";
		}
		
		// The flag is set before the outcome is handled, so Update stops polling from the next
		// frame and a win is counted only once.
		m_bIntitalized = true;
		 
		// The lower duration wins; equal durations count as a loss.
		if(myScore < opponentScore)
		{
			m_levelTM.text = "You";
			m_completedTM.text = "Won";	
			int wins = PreviewLabs.PlayerPrefs.GetInt("Wins", 0);
			wins++;
			PreviewLabs.PlayerPrefs.SetInt("Wins", wins);
			// The new win count is written and flushed before the hint and the achievement check
			// are handled.
			PreviewLabs.PlayerPrefs.Flush ();
			
			AddFreeHints();

			AchievementsController.Instance.CheckForAnyAchievementsCompleted();
		}
		else
		{
			m_levelTM.text = "You";
			m_completedTM.text = "Lost";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_bIntitalized == false)
		{
			float opponentScore = PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0.0f);
			if(opponentScore > 0.0f)
			{
				UpdateOpponentScore();
			}
			else if(PreviewLabs.PlayerPrefs.GetBool("OpponentLeft", false) == true)
			{
				m_opponentScoreTM.text = "-------";
			}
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
				if(buttonState.m_bPressed)
				{
		            if(hit.transform.name == "MenuButton")
		            {
			            AdsPlugin.Instance.ShowInterstitial();
						
						Application.LoadLevel("Menu");
						return;
		            }
			        else if(hit.transform.name == "RateButton")
			        {
			            Utilities.GotoRating();
			        }
		            else if(hit.transform.name == "ReplayButton")
			        {
						int selectedLevel = PreviewLabs.PlayerPrefs.GetInt("selectedlevel", 1);
						PreviewLabs.PlayerPrefs.SetInt("selectedlevel", selectedLevel);
						Application.LoadLevel("GamePlay");
			        }	
		            else if(hit.transform.name == "ShareButton")
			        {
						Utilities.Share("I won a game in Roll Me against an online opponent");
			        }
		            else if(hit.transform.name == "NewOpponentButton")
			        {
						// An interstitial shows only when this screen has started at least twice
						// since the counter was last reset.
						if(m_nGames >= 2)
						{
							m_nGames = 0;
							AdsPlugin.Instance.ShowInterstitial();
						}
						
						// The scene's GameController is told the player is leaving before the
						// connection scene loads.
						GameObject gob = GameObject.FindGameObjectWithTag("GameController");
						GameController gameController = gob.GetComponent<GameController>();
						gameController.LeavingGame();
						
						Application.LoadLevel("MultiPlayerConnection");
			        }
		            else if(hit.transform.name == "ChallengeAgainButton")
			        {
						// Destroy takes effect at the end of the frame, so the rematch call and
						// the reset loop below still run this frame.
						Destroy (this.gameObject);
						
						GameObject gob = GameObject.FindGameObjectWithTag("GameController");
						GameController gameController = gob.GetComponent<GameController>();
						gameController.MultiPlayerReChallenge();
			        }	
		            else if(hit.transform.name == "ShowAchievementsButton")
			        {
						AchievementsController.Instance.ShowAchievements();
			        }				
				}
	        }			
		}	
			
		// Every release clears the pressed state of all tagged buttons that have a ButtonState;
		// the Menu path returns earlier and skips this.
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
