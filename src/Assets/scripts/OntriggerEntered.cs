/*
 * Reports a failed level to the scene's GameController whenever any collider enters this object's
 * trigger.
 */
using UnityEngine;

public class OntriggerEntered : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		GameObject gob = GameObject.FindGameObjectWithTag("GameController");
		GameController gameController = gob.GetComponent<GameController>();
		gameController.ShowLevelFailed();
	}
}
