using UnityEngine;

/// <summary>
/// The human's state: CFieldPlayer.HumanMove drives it through Steering.HumanForce, and with no look
/// target the player faces the way it moves.
/// </summary>
public class CHumanControl : CState<CFieldPlayer>
{
    #region Variables
    private static CHumanControl _instance;
    #endregion

    #region Properties
	static public CHumanControl Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CHumanControl();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.StopAll();
    }
    #endregion
}
