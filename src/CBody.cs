using UnityEngine;

public enum PlayerPart
{
	BODY_PART,
	HEAD_PART,
	LEFT_HAND_PART,
	RIGHT_HAND_PART,
	LEFT_SHOE_PART,
	RIGHT_SHOE_PART,
}

/// <summary>
/// The bones a player's costume parts hang on. The part art is missing, so each part is a blank
/// object under its bone, named after the part and its texture file.
/// </summary>
public class CBody : MonoBehaviour
{
	public Transform Head;
	public Transform LeftHand;
	public Transform RightHand;
	public Transform LeftShoe;
	public Transform RightShoe;

	SkinnedMeshRenderer _smr;
	GameObject[] _parts = new GameObject[6];

	public void SetBodyPart(GameObject body, SkinnedMeshRenderer smr)
	{
		_smr = smr;
	}

	/// <summary>
	/// A part added again replaces the one before, so a reloaded character does not stack parts.
	/// </summary>
	public void AddPart(Transform bone, PlayerPart part, string name, string texture)
	{
		if (_parts[(int)part] != null)
		{
			Destroy(_parts[(int)part]);
		}
		GameObject partObject = new GameObject(part + " " + texture);
		partObject.transform.parent = bone;
		partObject.transform.localPosition = Vector3.zero;
		_parts[(int)part] = partObject;
	}

	/// <summary>
	/// The body changes the body texture; any other part must have been added first.
	/// </summary>
	public bool ChangePart(Transform bone, PlayerPart part, string name, string texture)
	{
		if (part == PlayerPart.BODY_PART)
		{
			if (_smr == null) return false;
			_smr.material.mainTexture = Resources.Load("Texture/Body/" + texture) as Texture;
			return true;
		}
		if (_parts[(int)part] == null) return false;
		_parts[(int)part].name = part + " " + texture;
		return true;
	}
}
