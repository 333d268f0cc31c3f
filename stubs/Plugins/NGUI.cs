// Plug-in stand-in: replaces the NGUI widgets, toggles, tween trigger and localization the game
// calls. Nothing is drawn; the widgets hold what the screen would show.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>One side's anchor: `absolute` pixels off `relative` of the target's side.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>Anchors all four sides to go's edges, each side the given pixels off its edge.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.relative = 0f;
		rightAnchor.relative = 1f;
		bottomAnchor.relative = 0f;
		topAnchor.relative = 1f;
		leftAnchor.absolute = left;
		bottomAnchor.absolute = bottom;
		rightAnchor.absolute = right;
		topAnchor.absolute = top;
		ResetAnchors();
	}

	/// <summary>Re-reads the anchor targets; with no layout here there is nothing to cache.</summary>
	public void ResetAnchors()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

/// <summary>
/// Plays an effect's tween; nothing animates here. Forward play shows the tween target and, once
/// the tween's duration has run, calls callWhenFinished on eventReceiver, when it has one.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration;

	public void Play(bool forward)
	{
		if (forward)
		{
			if (tweenTarget != null) tweenTarget.SetActive(true);
			if (eventReceiver != null) Invoke("finish", duration);
		}
	}

	void finish()
	{
		eventReceiver.SendMessage(callWhenFinished);
	}
}

/// <summary>Looks keys up in the "strings" table of the game's data file.</summary>
public static class Localization
{
	static Dictionary<string, string> _strings;

	/// <summary>The text for key, or the key itself when the table has none.</summary>
	public static string Get(string key)
	{
		if (_strings == null)
		{
			TextAsset data = Resources.Load("GameData") as TextAsset;
			if (data == null) return key;
			using (JsonDocument doc = JsonDocument.Parse(data.text))
			{
				_strings = JsonSerializer.Deserialize<Dictionary<string, string>>(doc.RootElement.GetProperty("strings"));
			}
		}
		string text;
		return _strings.TryGetValue(key, out text) ? text : key;
	}
}
