using UnityEngine;

/// <summary>
/// The own keeper holds the ball: moves to a support spot and faces the ball once there.
/// </summary>
public class CReceiveBall : CState<CFieldPlayer>
{
    #region Variables
    private static CReceiveBall _instance;
    #endregion

    #region Properties
	static public CReceiveBall Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CReceiveBall();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.StartArrive(player.FindSupport());
    }

    public override void Execute(CFieldPlayer player)
    {
        if (player.AtTarget(1f))
        {
            player.LookAt = CSceneSingleton<CSoccerBall>.Instance.Pos();
        }
    }

    public override void Exit(CFieldPlayer player)
    {
        player.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
