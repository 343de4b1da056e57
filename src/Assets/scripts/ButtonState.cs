using UnityEngine;

// The state of a touchable button: shows m_texture1 normally (or m_texture2 while inactive) and m_texture2 while pressed
public class ButtonState : MonoBehaviour {

	public enum State { ACTIVE, INACTIVE }

	public Texture2D m_texture1;
	public Texture2D m_texture2;
	public bool m_bPressed = false;
	private State m_state = State.ACTIVE;

	public void TouchDown()
	{
		m_bPressed = true;
		renderer.material.mainTexture = m_texture2;
	}

	public void TouchUp()
	{
		m_bPressed = false;
		renderer.material.mainTexture = (m_state == State.ACTIVE) ? m_texture1 : m_texture2;
	}

	public void SetState(State state)
	{
		m_state = state;
		TouchUp();
	}

	public void SetState(int state)
	{
		SetState((State)state);
	}
}
