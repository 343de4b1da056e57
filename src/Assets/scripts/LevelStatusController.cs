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
			int @int = PlayerPrefs.GetInt("CurrentLevel", 1);
			int int2 = PlayerPrefs.GetInt("CurrentStars", 0);
			m_star1.renderer.material = new Material(m_star1.renderer.material);
			m_star2.renderer.material = new Material(m_star1.renderer.material);
			m_star3.renderer.material = new Material(m_star1.renderer.material);
			switch (int2)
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
			ButtonState component = hitInfo.transform.GetComponent<ButtonState>();
			component.TouchDown();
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
			ButtonState component = hitInfo.transform.GetComponent<ButtonState>();
			if (component.m_bPressed)
			{
				if (hitInfo.transform.name == "MenuButton")
				{
					AdsPlugin.Instance.ShowInterstitial();
					Application.LoadLevel("LevelSelection");
					return;
				}
				if (hitInfo.transform.name == "ReplayButton")
				{
					AdsPlugin.Instance.ShowInterstitial();
					Application.LoadLevel("GamePlay");
					return;
				}
				if (hitInfo.transform.name == "NextButton")
				{
					int @int = PlayerPrefs.GetInt("selectedlevel", 1);
					@int++;
					if (@int > 30)
					{
						AdsPlugin.Instance.ShowInterstitial();
						Application.LoadLevel("LevelSelection");
						return;
					}
					PlayerPrefs.SetInt("selectedlevel", @int);
					PlayerPrefs.Flush();
					Application.LoadLevel("GamePlay");
					return;
				}
			}
		}
		GameObject[] array = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < array.Length; i++)
		{
			ButtonState component2 = array[i].GetComponent<ButtonState>();
			if (component2 != null)
			{
				component2.TouchUp();
			}
		}
	}

	private void TouchCanceled(Vector3 position)
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < array.Length; i++)
		{
			ButtonState component = array[i].GetComponent<ButtonState>();
			if (component != null)
			{
				component.TouchUp();
			}
		}
	}
}
