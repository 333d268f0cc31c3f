using UnityEngine;

/// <summary>
/// The "no individual state" mark of a field player's state slots; it does nothing.
/// </summary>
public class CNoneField : CState<CFieldPlayer>
{
    #region Variables
    private static CNoneField _instance;
    #endregion

    #region Properties
	static public CNoneField Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CNoneField();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    #endregion
}
