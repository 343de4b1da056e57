using UnityEngine;

// Sound setting of the game, kept in the player preferences (on by default)
public class SoundManager {

	public static bool IsSoundEnabled()
	{
		return PreviewLabs.PlayerPrefs.GetBool("SoundEnabled", true);
	}

	public static void SetSoundEnabled(bool bEnabled)
	{
		PreviewLabs.PlayerPrefs.SetBool("SoundEnabled", bEnabled);
		PreviewLabs.PlayerPrefs.Flush();
	}
}
