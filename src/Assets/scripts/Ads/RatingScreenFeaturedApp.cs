/*
 * Holds one featured-app slot's title text, description text and icon object.
 */
using UnityEngine;

public class RatingScreenFeaturedApp : MonoBehaviour {
	public TextMesh m_appTitle;
	public TextMesh m_appDescription;
	public GameObject m_image;
}
