/// <summary>
/// A playable character of the data file: its costume ids, weapon prefab, body size and stats.
/// </summary>
public class CCharacter
{
	public string code;
	public string head;
	public string body;
	public string glove;
	public string foot;
	public string weapon;
	public float scale;
	public float weight;
	public CStatInfo stat;
}

/// <summary>
/// A character the user owns, with the costume ids it wears.
/// </summary>
public class CUserCharacter
{
	public string code;
	public string Head;
	public string Body;
	public string Glove;
	public string Foot;
}

/// <summary>
/// One costume item: its id, the character code it belongs to, texture file and rare level.
/// </summary>
public class CCostume
{
	public string id;
	public string code;
	public CostumeType type;
	public string file;
	public int level;
}

public enum CostumeType
{
	HEAD_ITEM,
	BODY_ITEM,
	GLOVE_ITEM,
	FOOT_ITEM,
}

/// <summary>
/// Stat levels (1 to 10) indexed by PlayerFeature.
/// </summary>
public class CStatInfo
{
	public int[] values = new int[(int)PlayerFeature.StatSize];
}

public enum PlayerFeature
{
	MAX_MP,
	MP_RECOVER,
	WEAPON,
	MP_CONSUME,
	GUARD,
	SPEED,
	SHOT,
	StatSize,
}

/// <summary>
/// AI levels assigned to CPlayerBase.AILevel; 1 is the full level.
/// </summary>
public static class AIList
{
	public const float AI_Level4 = 0.9f;
	public const float AI_Level5 = 1.0f;
}

public class CArcadeStage
{
	public int league;
	public int stageNo;
}
