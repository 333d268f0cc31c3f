// Part of the Unity engine stand-in: keys and axes, fed by the host program instead of a device (replaces UnityEngine.Input).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		C = 99,
		X = 120,
		Z = 122
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float v) ? v : 0f;
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		/// <summary>Host side: the axis keeps the value until set again.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Host side: GetKeyDown or GetKeyUp is true during the next frame.</summary>
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown ? !held.Add(key) : !held.Remove(key)) return;
			(isDown ? nextDown : nextUp).Add(key);
		}

		internal static void NextFrame()
		{
			down = nextDown;
			up = nextUp;
			nextDown = new HashSet<KeyCode>();
			nextUp = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			axes.Clear();
			held.Clear();
			down.Clear();
			up.Clear();
			nextDown.Clear();
			nextUp.Clear();
		}
	}
}
