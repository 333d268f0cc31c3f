using UnityEngine;

/// <summary>
/// Runs after the free ball; the pitch hands it over once the player CanHaveBall.
/// </summary>
public class CChaseBall : CState<CFieldPlayer>
{
    #region Variables
    private static CChaseBall _instance;
    #endregion

    #region Properties
	static public CChaseBall Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CChaseBall();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.StartPursuitBall();
    }
    #endregion
}
