/*
 * Drives an end-of-level screen: Start shows a star rating read from PlayerPrefs, and input then
 * leads to the menu, a replay or the next level. Unless m_bIsFailed is set, the first CurrentStars
 * stars get the full-star texture. Escape returns to LevelSelection. Otherwise only the first
 * touch, or the left mouse button, is handled: a press marks a tagged button's ButtonState, and a
 * release over a pressed button picks the next scene. For the menu and replay buttons,
 * AdsPlugin.Instance.ShowInterstitial is called first.
 */
using PreviewLabs;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelStatusController : MonoBehaviour
{
	public GameObject m_star1;

	public GameObject m_star2;

	public GameObject m_star3;

	public Texture2D m_fullStar;

	public AudioClip m_buttonAudioClip;

	public bool m_bIsFailed;

	private void Start()
	{
		if (!m_bIsFailed)
		{
			int currentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
			int stars = PlayerPrefs.GetInt("CurrentStars", 0);
			// Each star gets its own material instance, with the second and third copied from the
			// first, so changing one star's texture leaves the others and the original material
			// alone.
			m_star1.renderer.material = new Material(m_star1.renderer.material);
			m_star2.renderer.material = new Material(m_star1.renderer.material);
			m_star3.renderer.material = new Material(m_star1.renderer.material);
			// Only 1, 2 or 3 fill stars, in order; 0 or any other value leaves all three as copied
			// above.
			switch (stars)
			{
			case 1:
				m_star1.renderer.material = new Material(m_star1.renderer.material);
				m_star1.renderer.material.mainTexture = m_fullStar;
				break;
			case 2:
				m_star1.renderer.material = new Material(m_star1.renderer.material);
				m_star1.renderer.material.mainTexture = m_fullStar;
				m_star2.renderer.material = new Material(m_star1.renderer.material);
				m_star2.renderer.material.mainTexture = m_fullStar;
				break;
			case 3:
				m_star1.renderer.material = new Material(m_star1.renderer.material);
				m_star1.renderer.material.mainTexture = m_fullStar;
				m_star2.renderer.material = new Material(m_star1.renderer.material);
				m_star2.renderer.material.mainTexture = m_fullStar;
				m_star3.renderer.material = new Material(m_star1.renderer.material);
				m_star3.renderer.material.mainTexture = m_fullStar;
				break;
			}
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("LevelSelection");
		}
		else
		{
			HandleTouchActions();
		}
	}

	private void HandleTouchActions()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				TouchDownAt(Input.GetTouch(0).position);
			}
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				TouchUpAt(Input.GetTouch(0).position);
			}
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				TouchCanceled(Input.GetTouch(0).position);
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);
			}
			if (Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
			}
		}
	}

	private void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f) && hitInfo.transform.tag == "Button")
		{
			ButtonState buttonState = hitInfo.transform.GetComponent<ButtonState>();
			buttonState.TouchDown();
			if (SoundManager.IsSoundEnabled())
			{
				AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0f, 0f, Camera.main.transform.position.z));
			}
		}
	}

	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f) && hitInfo.transform.tag == "Button")
		{
			ButtonState buttonState = hitInfo.transform.GetComponent<ButtonState>();
			if (buttonState.m_bPressed)
			{
				// Each matched button returns right after starting a scene load, which skips the
				// button reset at the end.
				if (hitInfo.transform.name == "MenuButton")
				{
					AdsPlugin.Instance.ShowInterstitial();
					Application.LoadLevel("LevelSelection");
					return;
				}
				// Replay reloads GamePlay without touching selectedlevel, so the same level starts
				// again.
				if (hitInfo.transform.name == "ReplayButton")
				{
					AdsPlugin.Instance.ShowInterstitial();
					Application.LoadLevel("GamePlay");
					return;
				}
				if (hitInfo.transform.name == "NextButton")
				{
					// For example, selectedlevel 5 becomes 6, is saved, and GamePlay loads. 30
					// becomes 31, which passes the 30-level limit, so LevelSelection loads and
					// nothing is saved.
					int selectedLevel = PlayerPrefs.GetInt("selectedlevel", 1);
					selectedLevel++;
					if (selectedLevel > 30)
					{
						AdsPlugin.Instance.ShowInterstitial();
						Application.LoadLevel("LevelSelection");
						return;
					}
					PlayerPrefs.SetInt("selectedlevel", selectedLevel);
					PlayerPrefs.Flush();
					Application.LoadLevel("GamePlay");
					return;
				}
			}
		}
		// Reached on any release that started no scene load. ButtonState is null-checked because
		// the tag alone doesn't guarantee the component is there.
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			ButtonState buttonState = buttons[i].GetComponent<ButtonState>();
			if (buttonState != null)
			{
				buttonState.TouchUp();
			}
		}
	}

	private void TouchCanceled(Vector3 position)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttons.Length; i++)
		{
			ButtonState buttonState = buttons[i].GetComponent<ButtonState>();
			if (buttonState != null)
			{
				buttonState.TouchUp();
			}
		}
	}
}
