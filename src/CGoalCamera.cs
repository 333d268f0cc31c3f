using UnityEngine;

/// <summary>
/// The goal view: while its camera is on, it keeps looking at the scorer.
/// </summary>
public class CGoalCamera : MonoBehaviour
{
	public Transform target;

	void Update()
	{
		if (target == null || !GetComponent<Camera>().enabled) return;
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);
	}
}
