// Plug-in stand-in: replaces the NGUI widgets, tween trigger and localization the game calls.
// Nothing is drawn; the widgets hold what the screen would show.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>One side's anchor: a point at `relative` of the target's side.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;

		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>Anchors all four sides to go; with no layout here the pixel offsets move nothing.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.relative = 0f;
		rightAnchor.relative = 1f;
		bottomAnchor.relative = 0f;
		topAnchor.relative = 1f;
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

/// <summary>Starts the tweens of an effect; nothing animates here.</summary>
public class UIPlayTween : MonoBehaviour
{
	public void Play(bool forward)
	{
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
