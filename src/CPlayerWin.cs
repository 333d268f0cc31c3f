/*
 * Shared field-player state, made on first use, that halts the player and plays the Win clip when
 * entered.
 */
using UnityEngine;

/// <summary>
/// Stops and celebrates, the human player too.
/// </summary>
public class CPlayerWin : CState<CFieldPlayer>
{
    #region Variables
    private static CPlayerWin _instance;
    #endregion

    #region Properties
	static public CPlayerWin Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CPlayerWin();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.StopAll();
        player.Stop();
        // The clip is named by its full path within the animator's base layer.
        player._anim.Play("Base Layer.Win");
    }
    #endregion
}
