/*
 * Stores a level number and shows one string in both labels; GetText reads the first.
 */
using UnityEngine;

// Each level button
public class LevelButton : MonoBehaviour {
	
	public TextMesh m_label1;
	public TextMesh m_label2;
	public int m_levelNumber;
	
	public void SetText(string text)
	{
		m_label1.text = text;
		m_label2.text = text;
	}
	public string GetText()
	{
		return m_label1.text;
	}
}
