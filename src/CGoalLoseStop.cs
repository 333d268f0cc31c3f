/*
 * Short freeze after conceding: entry parks the keeper in CWaitKeeper and field players in CWait.
 * Once state time reaches GoalPauseTime, Execute hands over to CGoalLose for the ceremony.
 * CTeamState enters this state on EVENT_SCORE after setting this team as the next kick-off team.
 */
using UnityEngine;

public class CGoalLoseStop : CTeamState
{
    #region Variables
    private static CGoalLoseStop _instance;
    #endregion

    #region Properties
	static public CGoalLoseStop Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGoalLoseStop();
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
			team.GetFSM().ChangeState(CGoalLose.Instance);
		}
    }

    public override void Exit(CSoccerTeam team)
    {

    }
    #endregion
}
