using UnityEngine;

/// <summary>
/// Runs beside every field player state; the game result needs nothing beyond the win or lose
/// state that the team has already set.
/// </summary>
public class CGlobalPlayerState : CState<CFieldPlayer>
{
    #region Variables
    private static CGlobalPlayerState _instance;
    #endregion

    #region Properties
	static public CGlobalPlayerState Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGlobalPlayerState();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    #endregion
}
