using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound clips, each key on its own source; a sound the scene lacks comes as a
/// null clip.
/// </summary>
public class CAudioMgr : CSingleton<CAudioMgr>
{
	Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

	public void PlaySound(AudioClip clip)
	{
		PlaySound(clip, string.Empty, false, false);
	}

	public void PlaySound(AudioClip clip, string key)
	{
		PlaySound(clip, key, false, false);
	}

	/// <summary>
	/// Plays the clip on the source kept under key, looping when asked; stopOthers stops the
	/// sources of the other keys. A null clip plays nothing.
	/// </summary>
	public void PlaySound(AudioClip clip, string key, bool loop, bool stopOthers)
	{
		if (clip == null) return;

		AudioSource source;
		if (!_sources.TryGetValue(key, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			_sources[key] = source;
		}
		if (stopOthers)
		{
			foreach (AudioSource other in _sources.Values)
			{
				if (other != source) other.Stop();
			}
		}
		source.clip = clip;
		source.loop = loop;
		source.Play();
	}
}
