using UnityEngine;

public class FreeHintsEarnedScreenController : MonoBehaviour {

	public TextMesh m_numberOfHintsEarnedTM = null;
	public TextMesh m_reasonLine1TM = null;
	public TextMesh m_reasonLine2TM = null;
	public TextMesh m_totalNumberHintsTM = null;
	
	public GameObject m_dialog = null;
	
	// Use this for initialization
	void Start () {
		// The dialog stays up 5 seconds. Invoke finds the method by its name, so renaming it stops
		// the slide-out.
		Invoke("RemoveFreeHintsEarnedDialog", 5.0f);	
	}
	
	// Function RemoveFreeHintsEarnedDialog() Slides the dialog back off the screen
	private void RemoveFreeHintsEarnedDialog()
	{
		m_dialog.animation.Play("FreeHintsScreenAnimation2");
	}
}
