using UnityEngine;

/// <summary>
/// Runs to the contact point of a shot; hands back once it holds the ball or the ball has passed.
/// </summary>
public class CCatchBallMove : CState<CGoalKeeper>
{
    #region Variables
    private static CCatchBallMove _instance;
    #endregion

    #region Properties
	static public CCatchBallMove Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CCatchBallMove();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Execute(CGoalKeeper keeper)
    {
        if (keeper.HasBall() || Time.time > keeper.CatchTime + 0.2f)
        {
            keeper.SetIndividualState(CNoneKeeper.Instance);
        }
    }

    public override void Exit(CGoalKeeper keeper)
    {
        keeper.StopAll();
        keeper.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
