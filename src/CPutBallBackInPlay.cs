using UnityEngine;

/// <summary>
/// Holding the ball: stands facing its field player for KeeperPassTime, then throws it to a near
/// one or kicks it (PassAuto); the kick's EndKickJob hands back to the team state.
/// </summary>
public class CPutBallBackInPlay : CState<CGoalKeeper>
{
    #region Variables
    private static CPutBallBackInPlay _instance;
    #endregion

    #region Properties
	static public CPutBallBackInPlay Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CPutBallBackInPlay();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CGoalKeeper keeper)
    {
        keeper.StopAll();
        keeper.Stop();
    }

    public override void Execute(CGoalKeeper keeper)
    {
        if (!keeper.HasBall())
        {
            // The ball was lost before a kick was under way.
            if (keeper.CanKick())
            {
                keeper.SetIndividualState(CNoneKeeper.Instance);
            }
            return;
        }

        keeper.LookAt = keeper.Team.Players[1].Pos();
        if (keeper.CanKick() && keeper.GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.KeeperPassTime)
        {
            keeper.PassAuto();
        }
    }

    public override void Exit(CGoalKeeper keeper)
    {
        keeper.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
