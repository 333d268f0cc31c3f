/*
 * Ceremony after conceding: team A shows the conceded-goal UI anchored on the opponent's field
 * player, and every player switches to a lose pose. Once state time reaches GoalCeremonyTime,
 * Execute ends the match with CGameLose in sudden death, or in survival when GetSurvivalResult
 * reports a team. Otherwise it returns to CPrepareForKickOff for another kick-off.
 */
using UnityEngine;

public class CGoalLose : CTeamState
{
    #region Variables
    private static CGoalLose _instance;
    #endregion

    #region Properties
	static public CGoalLose Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGoalLose();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {		
		if(team.TeamColor == CSoccerTeam.SoccerColor.A)
		{
			// false selects the conceded-goal display; only team A's instance drives the shared
			// game UI.
			CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowGoal(false, team.Opponent.Players[1].transform);
		}
        foreach (CPlayerBase p in team.Players)
        {
			if( p.Role == CPlayerRole.GoalKeeper)
			{
				CGoalKeeper gk = p as CGoalKeeper;
				gk.SetTeamState(CKeeperLose.Instance);
			}
			else
			{
				CFieldPlayer fp = p as CFieldPlayer;
				fp.SetTeamState(CPlayerLose.Instance);
			}
        }
    }

    public override void Execute(CSoccerTeam team)
    {
		if (team.GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.GoalCeremonyTime)
		{
			if (CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
			{
				team.GetFSM().ChangeState(CGameLose.Instance);
			}
			else if(CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
			{
				// NONE means survival has no result yet, so play continues with another kick-off.
				if(CSceneSingleton<CSoccerPitch>.Instance.GetSurvivalResult() != CSoccerTeam.SoccerColor.NONE)
				{
					team.GetFSM().ChangeState(CGameLose.Instance);
				}
				else
				{
					team.GetFSM().ChangeState(CPrepareForKickOff.Instance);
				}
			}
			else
			{
				team.GetFSM().ChangeState(CPrepareForKickOff.Instance);
			}
		}
    }

    public override void Exit(CSoccerTeam team)
    {
    }
    #endregion
}
