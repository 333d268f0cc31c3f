using UnityEngine;

/// <summary>
/// The "no individual state" mark of a keeper's state slots; it does nothing.
/// </summary>
public class CNoneKeeper : CState<CGoalKeeper>
{
    #region Variables
    private static CNoneKeeper _instance;
    #endregion

    #region Properties
	static public CNoneKeeper Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CNoneKeeper();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    #endregion
}
