/*
 * Per-character play records. CPlayInfo stores one match's league, stage, stars, sudden-death flag
 * and a stat array read through named properties. CCharacterPlayInfo holds those records for a
 * nation, split into arcade, survival and tournament lists, alongside win, loss and progress
 * counters. GetArcadePlay looks up an arcade record by league and stage.
 */
using System.Collections.Generic;

public class CPlayInfo
{
	public int League;
	public int Stage;
	public int Star;
	public int[] Statics;
	public bool SuddenDeath;

	public CPlayInfo()
	{
		// Twelve slots; the properties read indices 0 to 9 in ProfileStatic order.
		Statics = new int[12];
	}

	public int ScoreA
	{
		get { return Statics[(int)ProfileStatic.ScoreA]; }
	}

	public int AttackA
	{
		get { return Statics[(int)ProfileStatic.AttackA]; }
	}

	public int DashA
	{
		get { return Statics[(int)ProfileStatic.DashA]; }
	}

	public int JumpA
	{
		get { return Statics[(int)ProfileStatic.JumpA]; }
	}

	public int TackleA
	{
		get { return Statics[(int)ProfileStatic.TackleA]; }
	}

	public int ScoreB
	{
		get { return Statics[(int)ProfileStatic.ScoreB]; }
	}

	public int AttackB
	{
		get { return Statics[(int)ProfileStatic.AttackB]; }
	}

	public int DashB
	{
		get { return Statics[(int)ProfileStatic.DashB]; }
	}

	public int JumpB
	{
		get { return Statics[(int)ProfileStatic.JumpB]; }
	}

	public int TackleB
	{
		get { return Statics[(int)ProfileStatic.TackleB]; }
	}
}

public class CCharacterPlayInfo
{
	public string Nation;
	public List<CPlayInfo> ArcadePlays;
	public List<CPlayInfo> SurvivalPlays;
	public List<CPlayInfo> TournamentPlays;
	public int Win;
	public int Lose;
	public int ArcadeLeage;
	public int[] ArcadeStage;
	public CArcadeClearType ArcadeClearType;
	public int ArcadeWinMaxGoal;
	public int BestSurvivalRound;
	public int SurvivalWin;
	public int SurvivalWinBall;
	public int TournamentWin;

	public CCharacterPlayInfo()
	{
		ArcadeLeage = 0;
		// Three entries, all starting at 0.
		ArcadeStage = new int[3];
		for(int k=0; k< 3; k++)
		{
			ArcadeStage[k] = 0;
		}
		SurvivalWin = 0;
		TournamentWin = 0;
		BestSurvivalRound = 0;
		ArcadePlays = new List<CPlayInfo>();
		SurvivalPlays = new List<CPlayInfo>();
		TournamentPlays = new List<CPlayInfo>();
	}

	/// <summary>
	/// Chains to the parameterless constructor so the lists and array exist before Nation is set.
	/// </summary>
	public CCharacterPlayInfo(string nation) : this()
	{
		Nation = nation;
	}

	public CPlayInfo GetArcadePlay( int league, int stage )
	{
		// List.Find returns the first record matching both league and stage, or null when none
		// does, so callers must handle null.
		CPlayInfo info = ArcadePlays.Find(
			delegate(CPlayInfo play)
		{
			if( (play.League == league) && (play.Stage == stage) )
				return true;
			return false;
		}
		);

		return info;
	}
}

/// <summary>
/// How far a character has cleared the arcade.
/// </summary>
public enum CArcadeClearType
{
}

/// <summary>
/// Slots of CPlayInfo.Statics: team A's five, then team B's.
/// </summary>
public enum ProfileStatic
{
	/// <summary>
	/// Declaration order sets each slot index: ScoreA is 0 and TackleB is 9.
	/// </summary>
	ScoreA,
	AttackA,
	DashA,
	JumpA,
	TackleA,
	ScoreB,
	AttackB,
	DashB,
	JumpB,
	TackleB,
}
