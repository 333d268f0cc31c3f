using UnityEngine;

/// <summary>
/// Individual state while stunned; SetStunOff returns the player to its team state.
/// </summary>
public class CStun : CState<CFieldPlayer>
{
    #region Variables
    private static CStun _instance;
    #endregion

    #region Properties
	static public CStun Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CStun();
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
    }
    #endregion
}
