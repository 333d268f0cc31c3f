using UnityEngine;

/// <summary>
/// The opponent holds the ball: stays between the ball and the own goal, facing the ball once it is
/// in tackle reach, tackles the holder or fires at it.
/// </summary>
public class CProtectGoal : CState<CFieldPlayer>
{
    #region Variables
    private static CProtectGoal _instance;
    #endregion

    #region Properties
	static public CProtectGoal Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CProtectGoal();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.ProtectTarget = CSceneSingleton<CSoccerPitch>.Instance.BallPlayer;
    }

    public override void Execute(CFieldPlayer player)
    {
        if (CSceneSingleton<CSoccerPitch>.Instance.BallPlayer != null)
        {
            player.ProtectTarget = CSceneSingleton<CSoccerPitch>.Instance.BallPlayer;
        }
        // A keeper holding the ball is given room: the player falls back to a safe region until the
        // ball is played, then interposes again.
        if (player.ProtectTarget != null && player.ProtectTarget.Role == CPlayerRole.GoalKeeper && player.ProtectTarget.HasBall())
        {
            CRegion retreat = player.Steering.On(CSteering.BehaviorType.arrive) ? null : player.FindRetreatRegion();
            if (retreat != null)
            {
                player.StartArrive(retreat.Center);
            }
            return;
        }
        player.StartInterpose(CSingleton<CSoccerParam>.Instance.InterposeDist, false);
        Vector3 ball = CSceneSingleton<CSoccerBall>.Instance.Pos();
        player.Steering.TargetA = ball;
        player.Steering.TargetB = player.Team.HomeGoal;

        // Facing the ball is what DoTackle and DoAttack need; farther off the player faces its run.
        bool inReach = (ball - player.Pos()).sqrMagnitude < CSingleton<CSoccerParam>.Instance.TackleRangeSqrt;
        player.LookAt = inReach ? ball : new Vector3(-1, -1, -1);

        if (player.DoTackle(player.ProtectTarget))
        {
            return;
        }
        // DoAttack never fires at a keeper, so a keeper holding the ball is not worth a try.
        if (player.ProtectTarget != null && player.ProtectTarget.Role != CPlayerRole.GoalKeeper && player.CanFireBullet())
        {
            player.SetTeamState(CAttack.Instance);
        }
    }

    public override void Exit(CFieldPlayer player)
    {
        player.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
