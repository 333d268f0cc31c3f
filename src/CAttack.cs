using UnityEngine;

/// <summary>
/// Fires at the protect target, unless CProtectGoal's shot is already under way.
/// CFieldPlayer.JobFireBullet hands back to CProtectGoal when the volley ends; a shot that does not
/// fit goes back at once.
/// </summary>
public class CAttack : CState<CFieldPlayer>
{
    #region Variables
    private static CAttack _instance;
    #endregion

    #region Properties
	static public CAttack Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CAttack();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        if (!player.IsFiring() && !player.DoAttack(player.ProtectTarget))
        {
            player.SetTeamState(CProtectGoal.Instance);
        }
    }
    #endregion
}
