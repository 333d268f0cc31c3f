/*
 * Final losing state: entry puts the keeper into CKeeperLose and each field player into
 * CPlayerLose. In sudden death or survival mode it then moves straight to CGameOver. Otherwise
 * Execute moves there once state time reaches GoalCeremonyTime.
 */
using UnityEngine;

public class CGameLose : CTeamState
{
    #region Variables
    private static CGameLose _instance;
    #endregion

    #region Properties
	static public CGameLose Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGameLose();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {		
        foreach (CPlayerBase p in team.Players)
        {
			// Role, not the runtime type, picks the cast; a player whose type does not match its
			// role would leave gk or fp null here.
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

		if (CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
		{
			team.GetFSM().ChangeState(CGameOver.Instance);
		}

		if(CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
		{
			team.GetFSM().ChangeState(CGameOver.Instance);
		}
    }

    public override void Execute(CSoccerTeam team)
    {
        if (team.GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.GoalCeremonyTime)
        {
            team.GetFSM().ChangeState(CGameOver.Instance);
        }
    }

    public override void Exit(CSoccerTeam team)
    {

    }
    #endregion
}
