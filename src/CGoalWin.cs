/*
 * Ceremony after scoring, mirroring CGoalLose: team A shows the scored-goal UI on its own field
 * player, and every player takes a win pose. When state time reaches GoalCeremonyTime, sudden
 * death ends the match with CGameWin, and survival does so only when GetSurvivalResult names a
 * team. Anything else goes back to CPrepareForKickOff.
 */
using UnityEngine;

public class CGoalWin : CTeamState
{
    #region Variables
    private static CGoalWin _instance;
    #endregion

    #region Properties
	static public CGoalWin Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGoalWin();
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
			// true selects the scored-goal display, and Players[1] is this team's field player;
			// only team A's instance drives the shared UI.
			CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowGoal(true, team.Players[1].transform);
		}
        foreach (CPlayerBase p in team.Players)
        {
			if( p.Role == CPlayerRole.GoalKeeper)
			{
				CGoalKeeper gk = p as CGoalKeeper;
				gk.SetTeamState(CKeeperWin.Instance);
			}
			else
			{
				CFieldPlayer fp = p as CFieldPlayer;
				fp.SetTeamState(CPlayerWin.Instance);
			}
        }
    }

    public override void Execute(CSoccerTeam team)
    {
		if (team.GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.GoalCeremonyTime)
		{
			if (CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
			{
				team.GetFSM().ChangeState(CGameWin.Instance);
			}
			else if(CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
			{
				if(CSceneSingleton<CSoccerPitch>.Instance.GetSurvivalResult() != CSoccerTeam.SoccerColor.NONE)
				{
					team.GetFSM().ChangeState(CGameWin.Instance);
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
