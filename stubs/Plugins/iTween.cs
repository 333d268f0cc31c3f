// Plug-in stand-in: replaces iTween's PunchScale and RotateTo. Each adds this component to the
// object, which animates it in Update on scaled time and removes itself when done.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float _time;
	float _elapsed;
	Vector3 _scale;
	Vector3 _punch;
	bool _rotate;
	Quaternion _from;
	Quaternion _to;

	/// <summary>Shakes localScale by up to amount and settles back to the scale it had.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Begin(target, time)._punch = amount;
	}

	/// <summary>Turns the object to the world euler angles over time.</summary>
	public static void RotateTo(GameObject target, Vector3 euler, float time)
	{
		iTween tween = Begin(target, time);
		tween._rotate = true;
		tween._from = target.transform.rotation;
		tween._to = Quaternion.Euler(euler);
	}

	/// <summary>One tween per object: a new one ends the old one where it started.</summary>
	static iTween Begin(GameObject target, float time)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null) tween = target.AddComponent<iTween>();
		else target.transform.localScale = tween._scale;
		tween._time = time;
		tween._elapsed = 0f;
		tween._scale = target.transform.localScale;
		tween._punch = Vector3.zero;
		tween._rotate = false;
		return tween;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		if (_rotate) transform.rotation = Quaternion.Lerp(_from, _to, t);
		// A sine of period 0.3 of the time that halves every tenth of it.
		float punch = t < 1f ? (float)(Math.Pow(2, -10 * t) * Math.Sin(t * 2 * Math.PI / 0.3)) : 0f;
		transform.localScale = _scale + _punch * punch;
		if (t >= 1f) Destroy(this);
	}
}
