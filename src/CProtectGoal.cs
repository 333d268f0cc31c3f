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
        player.StopAll();
    }

    public override void Execute(CFieldPlayer player)
    {
        if (CSceneSingleton<CSoccerPitch>.Instance.BallPlayer != null)
        {
            player.ProtectTarget = CSceneSingleton<CSoccerPitch>.Instance.BallPlayer;
        }
        // A keeper holding the ball is given room: the player falls back to a safe region and keeps
        // it while it stays safe.
        if (player.ProtectTarget != null && player.ProtectTarget.Role == CPlayerRole.GoalKeeper && player.ProtectTarget.HasBall())
        {
            if (!player.Steering.On(CSteering.BehaviorType.arrive) || !player.CheckRetreat(player.Steering.Target))
            {
                CRegion retreat = player.FindRetreatRegion();
                if (retreat != null)
                {
                    player.StartArrive(retreat.Center);
                }
                else
                {
                    player.StopAll();
                }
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
        // Fires only at an opponent within the weapon's reach; CAttack waits for the volley that
        // DoAttack has started.
        if (player.CanFireBullet() && player.ProtectTarget != null
            && (player.ProtectTarget.Pos() - player.Pos()).sqrMagnitude < player.WeaponRangeSqrt
            && player.DoAttack(player.ProtectTarget))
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
