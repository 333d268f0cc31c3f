/*
 * Brief pause after scoring: every player is parked in a wait state on entry, and when state time
 * reaches GoalPauseTime, Execute moves on to CGoalWin. CTeamState enters it on EVENT_SCORE right
 * after adding the goal, so the score is already updated here.
 */
using UnityEngine;

public class CGoalWinStop : CTeamState
{
    #region Variables
    private static CGoalWinStop _instance;
    #endregion

    #region Properties
	static public CGoalWinStop Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGoalWinStop();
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
			if( p.Role == CPlayerRole.GoalKeeper)
			{
				CGoalKeeper gk = p as CGoalKeeper;
				gk.SetTeamState(CWaitKeeper.Instance);
			}
			else
			{
				CFieldPlayer fp = p as CFieldPlayer;
				fp.SetTeamState(CWait.Instance);
			}
		}
    }

    public override void Execute(CSoccerTeam team)
    {
		if (team.GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.GoalPauseTime)
		{
			team.GetFSM().ChangeState(CGoalWin.Instance);
		}
    }

    public override void Exit(CSoccerTeam team)
    {

    }
    #endregion
}
