/*
 * Team state for a loose ball: entry stamps team.CheckTime, gives the keeper CNoneKeeper and sends
 * a computer-controlled field player after the ball. Execute runs the base logic at most once per
 * CheckInterval, and Exit resets the field player's LookAt.
 */
using UnityEngine;

public class CFighting : CTeamState
{
    #region Variables
    private static CFighting _instance;
    #endregion

    #region Properties
	static public CFighting Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CFighting();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
		team.CheckTime = Time.time;
		CGoalKeeper gk = team.Players[0] as CGoalKeeper;
        gk.SetIndividualState(CNoneKeeper.Instance);

        //POINT 이곳은 playis로 인원이 늘었을때도 바꾸어 주어야 하는곳이다.
        CFieldPlayer fp = team.Players[1] as CFieldPlayer;
        if (fp.IsHuman == false)
        {
            fp.SetTeamState(CChaseBall.Instance);
        }
    }

    public override void Execute(CSoccerTeam team)
    {
		if(Time.time - team.CheckTime < team.CheckInterval)
			return;
			
		base.Execute(team);
		
        // Restamping after each run is what spaces the runs CheckInterval seconds apart. Without
        // it the base logic would run every frame once the first interval passed.
        team.CheckTime = Time.time;
    }

    public override void Exit(CSoccerTeam team)
    {
        CFieldPlayer fp = team.Players[1] as CFieldPlayer;
        //POINT 여기도 바꾸어 주어야 하는 곳이다.
        fp.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
