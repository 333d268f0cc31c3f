using UnityEngine;

/// <summary>
/// In the air toward the contact point of a shot (JumpToCatch); hands back once it holds the ball,
/// or has landed after the ball passed.
/// </summary>
public class CCatchBallJump : CState<CGoalKeeper>
{
    #region Variables
    private static CCatchBallJump _instance;
    #endregion

    #region Properties
	static public CCatchBallJump Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CCatchBallJump();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CGoalKeeper keeper)
    {
        keeper.LookAt = keeper.CatchPos;
        keeper.ChangeMaxSpeed(CSingleton<CSoccerParam>.Instance.MaxJumpSpeed / keeper.GetMaxSpeed());
    }

    public override void Execute(CGoalKeeper keeper)
    {
        if (keeper.HasBall() || (Time.time > keeper.CatchTime && !keeper.IsJumping()))
        {
            keeper.SetIndividualState(CNoneKeeper.Instance);
        }
    }

    public override void Exit(CGoalKeeper keeper)
    {
        keeper.ChangeMaxSpeed(1f);
        keeper.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
