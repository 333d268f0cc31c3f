/*
 * Resets a team between goals and waits before kick-off. Entry clears SupportingPlayer and
 * Receiver, stops play, hides the ball and returns players home. It also refreshes each field
 * player's attack time, MP, shoot power and idle animation. In survival mode it swaps in the next
 * opponent. Execute waits StatePrepareTime (after SuddenDeathTime and a banner in sudden death)
 * before CKickOff, and Exit hides the round UI the attacking team opened.
 */
using UnityEngine;

public class CPrepareForKickOff : CTeamState
{
    #region Variables
    private static CPrepareForKickOff _instance;
    #endregion

    #region Properties
	static public CPrepareForKickOff Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CPrepareForKickOff();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
        team.SupportingPlayer = null;
        team.Receiver = null;

        CSceneSingleton<CSoccerPitch>.Instance.GameOn = false;

        team.ReturnAllFieldPlayersToHome(false);

		CSceneSingleton<CSoccerBall>.Instance.gameObject.SetActive(false);

		foreach (CPlayerBase pb in team.Players)
		{
			CFieldPlayer fp = pb as CFieldPlayer;
			// Players that are not CFieldPlayer are skipped.
			if (fp != null)
			{
				fp.ResetAttackTime();
                fp.MP = fp.TackleMP;
                fp.ResetShootPower();
				fp._anim.Play("Base Layer.WaitRun");
			}
		}

        if (CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
        {
            // The first team's score serves as the survival round index. With score 5,
            // SurvivalNations[5] becomes the opponent, its AI is AI_Level5 (scores 0-4 use
            // AI_Level4) and every stat equals SurvivalStat[5].
            int score = CSceneSingleton<CSoccerPitch>.Instance._team[0].Score;
            // Once the score reaches the list length, no new opponent is loaded and the second
            // team keeps its current nation.
            if (score < CMonoSingleton<CPlayerSetting>.Instance.SurvivalNations.Count)
            {
                var nation = CMonoSingleton<CPlayerSetting>.Instance.SurvivalNations[score];
                CMonoSingleton<CPlayerSetting>.Instance.SelectedCharacter[1] = nation;
                // Both players of the second team, Players[0] and Players[1], are reloaded with
                // the new nation, AI level and stats.
                for (int i = 0; i < 2; i++)
                {
                    var player = CSceneSingleton<CSoccerPitch>.Instance._team[1].Players[i];
                    player.Nation = nation;
                    player.LoadCharacter();
                    player.AILevel = score < 5 ? AIList.AI_Level4 : AIList.AI_Level5;
                    var stat = new CStatInfo();
                    for (int k = 0; k < (int)PlayerFeature.StatSize; k++)
                    {
                        stat.values[k] = CMonoSingleton<CPlayerSetting>.Instance.SurvivalStat[score];
                    }
                    player.SetStat(stat);
                }
                CSceneSingleton<CSoccerPitch>.Instance.GameUI.UpdateNation();
                CFieldPlayer fieldPlayer = CSceneSingleton<CSoccerPitch>.Instance._team[1].Players[1] as CFieldPlayer;
                // The weapon is rebuilt after the character reload, and only for the second team's
                // field player.
                fieldPlayer.BuildWeapon();
            }
        }

        // Only the attacking team touches the goal overlay and round UI, so each is handled once
        // per reset.
        if (team.TeamColor == CSceneSingleton<CSoccerPitch>.Instance.NextAttackTeam)
        {
            CSceneSingleton<CSoccerPitch>.Instance.GameUI.HideGoal();
            if (CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
            {
                int score = CSceneSingleton<CSoccerPitch>.Instance._team[0].Score;
                CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowRoundGirl();
            }
        }
    }

    public override void Execute(CSoccerTeam team)
    {
		if (CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
		{
			// The sudden-death banner appears after SuddenDeathTime, and kick-off follows
			// StatePrepareTime later; with values 2 and 3, the banner shows at 2 s and kick-off
			// comes after 5 s.
			if (team.GetFSM().StateElapsed > CSingleton<CSoccerParam>.Instance.SuddenDeathTime + CSingleton<CSoccerParam>.Instance.StatePrepareTime)
			{
                team.GetFSM().ChangeState(CKickOff.Instance);
                if(team.TeamColor == CSoccerTeam.SoccerColor.A)
					CSceneSingleton<CSoccerPitch>.Instance.GameUI.HideSuddenDeath();
			}
			else if(team.GetFSM().StateElapsed > CSingleton<CSoccerParam>.Instance.SuddenDeathTime)
			{
				if(team.TeamColor == CSoccerTeam.SoccerColor.A)
					CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowSuddenDeath();
			}
		}
		else if (team.GetFSM().StateElapsed > CSingleton<CSoccerParam>.Instance.StatePrepareTime)
		{
			team.GetFSM().ChangeState(CKickOff.Instance);
		}
    }

    public override void Exit(CSoccerTeam team)
    {
        if(team.TeamColor == CSceneSingleton<CSoccerPitch>.Instance.NextAttackTeam)
		{
			CSceneSingleton<CSoccerPitch>.Instance.GameUI.HideRoundGril();
		}
    }
    #endregion
}
