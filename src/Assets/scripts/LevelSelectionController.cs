/*
 * Builds a level-selection grid of 30 numbered buttons from a prefab and starts the chosen level.
 * Start names each button after its label, so TouchUpAt can parse the level number back out of the
 * hit object's name. Each frame, touches on iPhone and Android, or the left mouse button
 * elsewhere, go to press, release and cancel handlers that drive each button's ButtonState. A
 * release over a pressed button saves the level to PlayerPrefs and loads the GamePlay scene.
 */
using System;
using PreviewLabs;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelSelectionController : MonoBehaviour
{
	private static int m_levels = 30;

	public AudioClip m_buttonAudioClip;

	public GameObject m_levelButtonPrefab;

	private void Start()
	{
		// Columns sit at x = -1.9, 0 and 1.9. The next step reaches 3.8, which is past 1.9, so x
		// wraps and the row drops by 0.9. That gives 3 columns and 10 rows, from y = 4.3 down to
		// -3.8.
		float x = -1.9f;
		float columnSpacing = 1.9f;
		float y = 4.3f;
		float rowSpacing = 0.9f;
		for (int i = 0; i < m_levels; i++)
		{
			GameObject levelButton = (GameObject)UnityEngine.Object.Instantiate(m_levelButtonPrefab, new Vector3(x, y, -1f), m_levelButtonPrefab.transform.rotation);
			TextMesh label = levelButton.transform.Find("Text").gameObject.GetComponent<TextMesh>();
			label.text = string.Empty + (i + 1);
			// The name doubles as the level number that TouchUpAt reads back.
			levelButton.name = label.text;
			x += columnSpacing;
			if (x > 1.9f)
			{
				x = -1.9f;
				y -= rowSpacing;
			}
		}
	}

	private void Update()
	{
		HandleTouchActions();
	}

	private void HandleTouchActions()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(i).position);
				}
				if (Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(i).position);
				}
				if (Input.GetTouch(i).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(i).position);
				}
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
			if (SoundManager.IsSoundEnabled())
			{
				AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0f, 0f, Camera.main.transform.position.z));
			}
			GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
			for (int i = 0; i < buttons.Length; i++)
			{
				// Presses the first tagged object whose name equals the hit object's name.
				if (hitInfo.transform.name == buttons[i].name)
				{
					buttons[i].GetComponent<ButtonState>().TouchDown();
					break;
				}
			}
		}
	}

	private void TouchMovedAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f))
		{
		}
	}

	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1000f) && hitInfo.transform.tag == "Button" && hitInfo.transform.GetComponent<ButtonState>().m_bPressed)
		{
			int levelNumber;
			// A name that isn't a number leaves levelNumber at 0, which the check below skips.
			int.TryParse(hitInfo.transform.name, out levelNumber);
			if (levelNumber > 0)
			{
				PlayerPrefs.SetInt("selectedlevel", levelNumber);
				PlayerPrefs.Flush();
				Application.LoadLevel("GamePlay");
			}
			if (hitInfo.transform.name == "RetryButton")
			{
				Application.LoadLevel("GamePlay");
			}
		}
		// Runs whether or not anything was hit, so every button is released.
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
	}
}
