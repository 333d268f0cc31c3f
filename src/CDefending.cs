/*
 * Team state used while the opponent has the ball: entry puts the keeper into CTendGoal and,
 * unless IsHuman is set, the field player into CProtectGoal. Execute runs the base logic only once
 * team.CheckInterval has passed since team.CheckTime.
 */
using UnityEngine;

public class CDefending : CTeamState
{
    #region Variables
    private static CDefending _instance;
    #endregion

    #region Properties
	static public CDefending Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CDefending();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
        CGoalKeeper gk = team.Players[0] as CGoalKeeper;
        gk.SetTeamState(CTendGoal.Instance);

        CFieldPlayer fp = team.Players[1] as CFieldPlayer;
        if (fp.IsHuman == false)
        {
            fp.SetTeamState(CProtectGoal.Instance);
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

    }
    #endregion
}
