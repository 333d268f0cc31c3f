/*
 * Shared field-player state, made on first use, that halts the player and plays the Lose clip when
 * entered.
 */
using UnityEngine;

/// <summary>
/// Stops and hangs its head, the human player too.
/// </summary>
public class CPlayerLose : CState<CFieldPlayer>
{
    #region Variables
    private static CPlayerLose _instance;
    #endregion

    #region Properties
	static public CPlayerLose Instance
	{
		get {
            // Created once on first request and shared by field players, since it keeps no fields
            // of its own.
            if (_instance == null)
            {
                _instance = new CPlayerLose();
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
        player._anim.Play("Base Layer.Lose");
    }
    #endregion
}
