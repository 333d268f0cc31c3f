/*
 * Shared keeper state, made on first use, that halts the keeper and plays the Win clip when
 * entered.
 */
using UnityEngine;

/// <summary>
/// Stops and celebrates.
/// </summary>
public class CKeeperWin : CState<CGoalKeeper>
{
    #region Variables
    private static CKeeperWin _instance;
    #endregion

    #region Properties
	static public CKeeperWin Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CKeeperWin();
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
        // The clip is named by its full path on the animator's base layer.
        keeper._anim.Play("Base Layer.Win");
    }
    #endregion
}
