/*
 * Shared keeper state, made on first use, that halts the keeper and plays the Lose clip when
 * entered.
 */
using UnityEngine;

/// <summary>
/// Stops and hangs its head.
/// </summary>
public class CKeeperLose : CState<CGoalKeeper>
{
    #region Variables
    private static CKeeperLose _instance;
    #endregion

    #region Properties
	static public CKeeperLose Instance
	{
		get {
            // Built lazily; keepers share it, as it holds no per-keeper data.
            if (_instance == null)
            {
                _instance = new CKeeperLose();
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
        keeper._anim.Play("Base Layer.Lose");
    }
    #endregion
}
