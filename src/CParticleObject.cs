using UnityEngine;

/// <summary>
/// A pooled effect: spawned from its prefab's pool, played, and handed back to the pool after its
/// duration.
/// </summary>
public class CParticleObject : MonoBehaviour
{
	// Seconds an effect shows before ReserveRecycle hands it back.
	public float Duration = 1f;

	public void Play()
	{
		gameObject.SetActive(true);
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
		{
			system.Play();
		}
	}

	/// <summary>
	/// Stops emitting. The pool takes the effect back at its ReserveRecycle, which may already have
	/// handed it to another player.
	/// </summary>
	public void Stop()
	{
		foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
		{
			system.Stop();
		}
	}

	public void ReserveRecycle()
	{
		ReserveRecycle(Duration);
	}

	public void ReserveRecycle(float delay)
	{
		Invoke("recycle", delay);
	}

	void recycle()
	{
		this.Recycle<CParticleObject>();
	}
}
