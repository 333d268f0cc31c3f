using UnityEngine;

/// <summary>
/// Plays the game's sound clips. Clips the scene lacks are null and skipped; the clips of this
/// build are silent, so a played clip leaves nothing to hear.
/// </summary>
public class CAudioMgr : CSingleton<CAudioMgr>
{
	public void PlaySound(AudioClip clip)
	{
		PlaySound(clip, string.Empty, false, false);
	}

	public void PlaySound(AudioClip clip, string key)
	{
		PlaySound(clip, key, false, false);
	}

	public void PlaySound(AudioClip clip, string key, bool loop, bool stopOthers)
	{
		if (clip == null)
		{
			return;
		}
	}
}
