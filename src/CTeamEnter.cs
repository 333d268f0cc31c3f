/*
 * Opening state: stops play, hides the ball and places each team's keeper and field player on
 * fixed pitch regions. It turns them by 90 degrees for team A or 270 for team B, then parks them
 * in wait states. After more than two seconds of state time, the team moves to CPrepareForKickOff.
 */
using UnityEngine;

public class CTeamEnter : CTeamState
{
    #region Variables
    private static CTeamEnter _instance;
    #endregion

    #region Properties
	static public CTeamEnter Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CTeamEnter();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
		CSceneSingleton<CSoccerPitch>.Instance.GameOn = false;
		CSceneSingleton<CSoccerBall>.Instance.gameObject.SetActive(false);	
		if( team.TeamColor == CSoccerTeam.SoccerColor.A)
		{
			team.Players[0].transform.position = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(5, 2).Center;
			team.Players[1].transform.position = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(5, 4).Center;

			// Rotate adds to the current yaw, so the final facing depends on the rotation the
			// players had before entering.
			team.Players[0].transform.Rotate(0.0f, 90.0f, 0.0f);
			team.Players[1].transform.Rotate(0.0f, 90.0f, 0.0f);
		}
		else
		{
			team.Players[0].transform.position = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(6, 2).Center;
			team.Players[1].transform.position = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(6, 4).Center;

			team.Players[0].transform.Rotate(0.0f, 270.0f, 0.0f);
			team.Players[1].transform.Rotate(0.0f, 270.0f, 0.0f);
		}

		CGoalKeeper gk = team.Players[0] as CGoalKeeper;
		gk.SetTeamState(CWaitKeeper.Instance);
		CFieldPlayer fp = team.Players[1] as CFieldPlayer;
		fp.SetTeamState(CWait.Instance);
    }

	public override void Execute(CSoccerTeam team)
	{
		// Strictly greater than 2 seconds, unlike CKickOff, which uses >= 2.0f.
		if (team.GetFSM().StateElapsed > 2)
		{
			team.GetFSM().ChangeState(CPrepareForKickOff.Instance);
		}
	}

    public override void Exit(CSoccerTeam team)
    {
    }
    #endregion
}
