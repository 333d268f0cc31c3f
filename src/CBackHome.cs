/*
 * A keeper state that sends the keeper to the centre of its home region and switches to CTendGoal
 * once it arrives.
 */
using UnityEngine;

/// <summary>
/// Runs back to its home region, then tends goal.
/// </summary>
public class CBackHome : CState<CGoalKeeper>
{
    #region Variables
    private static CBackHome _instance;
    #endregion

    #region Properties
	/// <summary>
	/// One lazily created instance serves every keeper, so it holds no per-keeper data.
	/// </summary>
	static public CBackHome Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CBackHome();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CGoalKeeper keeper)
    {
        keeper.StartArrive(keeper.HomeRegion().Center);
    }

    public override void Execute(CGoalKeeper keeper)
    {
        // Checked on each Execute until the keeper reaches the target.
        if (keeper.AtTarget())
        {
            keeper.SetTeamState(CTendGoal.Instance);
        }
    }

    public override void Exit(CGoalKeeper keeper)
    {
        // Stops all movement so the next state starts from standing.
        keeper.StopAll();
    }
    #endregion
}
