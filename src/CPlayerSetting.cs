using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalsaVan;
using UnityEngine;

/// <summary>
/// The user's options kept between scenes.
/// </summary>
public class CUserData
{
	public bool isLeftHanded;
	public float ButtonSize = 0.5f;
	public bool HideButtonTip;
}

/// <summary>
/// The contents of Resources/GameData.json.
/// </summary>
public class CGameData
{
	public List<CCharacter> Characters;
	public List<CCostume> Costumes;
	public List<CUserCharacter> UserCharacters;
	public List<CWeaponInfo> Weapons;
	public List<string> SurvivalNations;
	public int[] SurvivalStat;
}

/// <summary>
/// What the menu chose for the match, the match's statistics and the game data.
/// </summary>
public class CPlayerSetting : CMonoSingleton<CPlayerSetting>
{
	static CGameData _data;

	public GameMode Mode;
	public bool IsSuddenDeath;
	public string[] SelectedCharacter = new string[2];
	public int ArcadeLeague;
	public int ArcadeStage;
	public List<string> SurvivalNations = new List<string>(Data.SurvivalNations);
	public int[] SurvivalStat = (int[])Data.SurvivalStat.Clone();

	/// <summary>
	/// Per team: 0 goals, 1 shots the keeper faced, 2 stuns, 3 tackles, 4 jumps.
	/// </summary>
	public int[,] Statics = new int[2, 5];
	/// <summary>
	/// Per team: 0 regenerate, 1 none, 2 full.
	/// </summary>
	public int[] MPIncreaseType = new int[2];
	public bool[] ButtonEnable = { true, true, true };
	public CUserData UserData = new CUserData();

	/// <summary>
	/// Loaded once on first use, so the static finders work before any Awake.
	/// </summary>
	static CGameData Data
	{
		get
		{
			if (_data == null)
			{
				TextAsset asset = Resources.Load("GameData") as TextAsset;
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
				options.Converters.Add(new JsonStringEnumConverter());
				_data = JsonSerializer.Deserialize<CGameData>(asset.text, options);
			}
			return _data;
		}
	}

	public CGameData GameData
	{
		get { return Data; }
	}

	public CArcadeStage GetCurrentArcadeStage()
	{
		return new CArcadeStage { league = ArcadeLeague, stageNo = ArcadeStage };
	}

	/// <summary>
	/// The id of the costume of that type for the character code and rare level, or null.
	/// </summary>
	public string FindCostumeId(CostumeType type, string code, int rareLv)
	{
		CCostume costume = Data.Costumes.Find(c => c.type == type && c.code == code && c.level == rareLv);
		return costume != null ? costume.id : null;
	}

	public static CCharacter FindCharacter(string nation)
	{
		return Data.Characters.Find(c => c.code == nation);
	}

	/// <summary>
	/// The user's own character of that nation, or null when the user does not own it.
	/// </summary>
	public static CUserCharacter FindUserCharacter(string nation)
	{
		return Data.UserCharacters.Find(c => c.code == nation);
	}

	public static CCostume FindCostume(string id)
	{
		return Data.Costumes.Find(c => c.id == id);
	}
}
