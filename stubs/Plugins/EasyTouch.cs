// Plug-in stand-in: replaces EasyTouch's virtual joystick. The host drives it with Touch(axis)
// and Release() instead of a finger on the screen.
using UnityEngine;

/// <summary>What a joystick event carries.</summary>
public class MovingJoystick
{
	public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
	public delegate void JoystickMoveHandler(MovingJoystick move);

	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveHandler On_JoystickMoveEnd;

	public float ZoneRadius;
	public float TouchSize;

	bool _touched;
	Vector2 _axis;

	/// <summary>Holds the stick at axis: On_JoystickMove is raised every frame until Release.</summary>
	public void Touch(Vector2 axis)
	{
		_touched = true;
		_axis = axis;
	}

	/// <summary>Lets the stick go and raises On_JoystickMoveEnd.</summary>
	public void Release()
	{
		_touched = false;
		_axis = new Vector2(0f, 0f);
		if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(new MovingJoystick { joystickAxis = _axis });
	}

	void Update()
	{
		if (_touched && On_JoystickMove != null) On_JoystickMove(new MovingJoystick { joystickAxis = _axis });
	}
}
