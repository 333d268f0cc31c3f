/*
 * Keeper version of CWait, with the same steps: one shared instance made on first use, Enter stops
 * all movement, and Execute aims the keeper at the ball every frame.
 */
using UnityEngine;

/// <summary>
/// Stands still and faces the ball.
/// </summary>
public class CWaitKeeper : CState<CGoalKeeper>
{
    #region Variables
    private static CWaitKeeper _instance;
    #endregion

    #region Properties
	static public CWaitKeeper Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CWaitKeeper();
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
        keeper.LookAt = CSceneSingleton<CSoccerBall>.Instance.Pos();
    }

    public override void Exit(CGoalKeeper keeper)
    {
        // Writes the same (-1, -1, -1) value that CTendGoal's Exit writes.
        keeper.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
