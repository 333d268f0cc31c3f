using UnityEngine;

/// <summary>
/// The jump view: switched on for a moment when the human shoots in the air, looking at the
/// jumper.
/// </summary>
public class CJumpCamera : MonoBehaviour
{
	const float FollowTime = 1f;

	Transform _target;

	public void StartJumpFollow()
	{
		foreach (CPlayerBase player in CSceneSingleton<CSoccerPitch>.Instance.Players)
		{
			if (player.IsHuman && player.IsJumping())
			{
				_target = player.transform;
			}
		}
		GetComponent<Camera>().enabled = true;
		CancelInvoke("endJumpFollow");
		Invoke("endJumpFollow", FollowTime);
	}

	void Update()
	{
		if (_target == null || !GetComponent<Camera>().enabled) return;
		transform.rotation = Quaternion.LookRotation(_target.position - transform.position);
	}

	void endJumpFollow()
	{
		GetComponent<Camera>().enabled = false;
		_target = null;
	}
}
