using UnityEngine;

/// <summary>
/// Plays the game's sound clips; a sound the scene lacks comes as a null clip.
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

	/// <summary>
	/// The engine stand-in has no audio output, so no clip, null or not, makes a sound.
	/// </summary>
	public void PlaySound(AudioClip clip, string key, bool loop, bool stopOthers)
	{
	}
}
