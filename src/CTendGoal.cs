using UnityEngine;

/// <summary>
/// Stays InterposeDist out from the middle of its goal toward the ball, facing the ball. The pitch
/// hands it a ball in reach.
/// </summary>
public class CTendGoal : CState<CGoalKeeper>
{
    #region Variables
    private static CTendGoal _instance;
    #endregion

    #region Properties
	static public CTendGoal Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CTendGoal();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CGoalKeeper keeper)
    {
        keeper.StartInterpose(CSingleton<CSoccerParam>.Instance.InterposeDist, false);
        Execute(keeper);
    }

    public override void Execute(CGoalKeeper keeper)
    {
        Vector3 ball = CSceneSingleton<CSoccerBall>.Instance.Pos();
        keeper.Steering.TargetA = keeper.Team.HomeGoal;
        keeper.Steering.TargetB = ball;
        keeper.LookAt = ball;
    }

    public override void Exit(CGoalKeeper keeper)
    {
        keeper.StopAll();
        keeper.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
