/*
 * Fills in a level group's display: title, best score and the three star thresholds as text, plus
 * star icons textured to show how many stars are earned. SetNumberStarObjects gives each star
 * template its own material before switching textures, and ReSetNumberStarObjects switches all
 * three back. CreateStarsForLevel separately clones the templates into m_Star1 to m_Star3.
 */
using UnityEngine;

//LevelGroupParameters
public class LevelGroupParameters : MonoBehaviour 
{
	public TextMesh m_Title; 
	public TextMesh m_BestScore; 
	public TextMesh m_Star1Points; 
	public TextMesh m_Star2Points;
	public TextMesh m_Star3Points; 
	public GameObject m_StarObj1; 
	public GameObject m_StarObj2; 
	public GameObject m_StarObj3;
	
	/// <summary>
	/// SetNumberStarObjects puts m_texture1 on the first n stars and m_texture2 on the rest.
	/// </summary>
	public Texture2D m_texture1;
	public Texture2D m_texture2;
	
	public GameObject m_Star1; 
	public GameObject m_Star2; 
	public GameObject m_Star3; 
	
	// Use this for initialization
	void Start() 
	{
		

	}
	
	public void CreateStarsForLevel(int level)
	{
		
		// Each clone sits 0.5 above its template, minus 2 units per level: level 0 gives +0.5,
		// level 1 gives -1.5 and level 2 gives -3.5.
		m_Star1 = (GameObject)Object.Instantiate(m_StarObj1, new Vector3(m_StarObj1.transform.position.x, m_StarObj1.transform.position.y+0.5f-level*2, m_StarObj1.transform.position.z), m_StarObj1.transform.rotation);
		m_Star2 = (GameObject)Object.Instantiate(m_StarObj2, new Vector3(m_StarObj2.transform.position.x, m_StarObj2.transform.position.y+0.5f-level*2, m_StarObj2.transform.position.z), m_StarObj2.transform.rotation);
		m_Star3 = (GameObject)Object.Instantiate(m_StarObj3, new Vector3(m_StarObj3.transform.position.x, m_StarObj3.transform.position.y+0.5f-level*2, m_StarObj3.transform.position.z), m_StarObj3.transform.rotation);
	}
	
	// Update is called once per frame
	void Update() 
	{
		
	}
	
	public void SetTitle(string title)
	{
		m_Title.text = title; 
	}
	public void SetBestScore(string BestScore)
	{
		m_BestScore.text = "Best : " + BestScore; 
	}
	
	public void SetStarPoints(string starn1points, string starn2points, string starn3points)
	{
		m_Star1Points.text = starn1points; 
		m_Star2Points.text = starn2points;
		m_Star3Points.text = starn3points; 
	}
	
	public void SetNumberStarObjects(int numberofstar)
	{
		// Any count other than 1, 2 or 3, such as 0, leaves the textures unchanged. Textures go to
		// the templates m_StarObj1 to m_StarObj3, not to the clones.
		if(numberofstar == 1)
		{
			// Assigning a fresh copy makes sharedMaterial this renderer's own material, so the
			// texture changes below touch only these stars.
			m_StarObj1.renderer.material = new Material(m_StarObj1.renderer.material);
			m_StarObj2.renderer.material = new Material(m_StarObj2.renderer.material);
			m_StarObj3.renderer.material = new Material(m_StarObj3.renderer.material);
			
			m_StarObj1.renderer.sharedMaterial.mainTexture = m_texture1; 
			m_StarObj2.renderer.sharedMaterial.mainTexture = m_texture2; 
			m_StarObj3.renderer.sharedMaterial.mainTexture = m_texture2; 
		}
		
		if(numberofstar == 2)
		{
			m_StarObj1.renderer.material = new Material(m_StarObj1.renderer.material);
			m_StarObj2.renderer.material = new Material(m_StarObj2.renderer.material);
			m_StarObj3.renderer.material = new Material(m_StarObj3.renderer.material);
			
			m_StarObj1.renderer.sharedMaterial.mainTexture = m_texture1; 
			m_StarObj2.renderer.sharedMaterial.mainTexture = m_texture1; 
			m_StarObj3.renderer.sharedMaterial.mainTexture = m_texture2; 
		}
		
		if(numberofstar == 3)
		{
			m_StarObj1.renderer.material = new Material(m_StarObj1.renderer.material);
			m_StarObj2.renderer.material = new Material(m_StarObj2.renderer.material);
			m_StarObj3.renderer.material = new Material(m_StarObj3.renderer.material);
			
			m_StarObj1.renderer.sharedMaterial.mainTexture = m_texture1; 
			m_StarObj2.renderer.sharedMaterial.mainTexture = m_texture1; 
			m_StarObj3.renderer.sharedMaterial.mainTexture = m_texture1; 
		}
	}
	
	public void ReSetNumberStarObjects()
	{
		// Writes through sharedMaterial without copying, so if SetNumberStarObjects has not run
		// first, every renderer sharing that material also changes.
		m_StarObj1.renderer.sharedMaterial.mainTexture = m_texture2; 
		m_StarObj2.renderer.sharedMaterial.mainTexture = m_texture2; 
		m_StarObj3.renderer.sharedMaterial.mainTexture = m_texture2; 
	}
}
