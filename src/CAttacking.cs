/*
 * Team state used once the team gains the ball. On entry the keeper is given CBackHome, and also
 * CPutBallBackInPlay as its individual state when it is the pitch's ball holder. A field player
 * that is not human-controlled is set to dribble if it has the ball and to receive it otherwise.
 * Execute runs the base logic only when team.CheckInterval has passed since team.CheckTime, and
 * Exit clears SupportingPlayer.
 */
using UnityEngine;

public class CAttacking : CTeamState
{
    #region Variables
    private static CAttacking _instance;
    #endregion

    #region Properties
	/// <summary>
	/// Created on first access and shared by every team, so the state keeps no per-team data and
	/// works only through the team argument.
	/// </summary>
	static public CAttacking Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CAttacking();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
		// get keeper
        CGoalKeeper gk = team.Players[0] as CGoalKeeper;
        if (CSceneSingleton<CSoccerPitch>.Instance.BallPlayer == gk)
        {
            gk.SetIndividualState(CPutBallBackInPlay.Instance);
        }
        gk.SetTeamState(CBackHome.Instance);

        // get fp
        CFieldPlayer fp = team.Players[1] as CFieldPlayer;
        if (fp.IsHuman == false)
        {
            if (fp.HasBall())
            {
                fp.SetTeamState(CDribble.Instance);
            }
            else
            {
                fp.SetTeamState(CReceiveBall.Instance);
            }
        }
    }

    public override void Execute(CSoccerTeam team)
    {
		if(Time.time - team.CheckTime < team.CheckInterval)
			return;
		
		base.Execute(team);
    }

    public override void Exit(CSoccerTeam team)
    {
        team.SupportingPlayer = null;
    }
    #endregion
}
