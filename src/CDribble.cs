using UnityEngine;

/// <summary>
/// Carries the ball toward the opponent goal region by region and shoots, jumps to shoot or passes
/// when that fits.
/// </summary>
public class CDribble : CState<CFieldPlayer>
{
    #region Variables
    private static CDribble _instance;
    #endregion

    #region Properties
	static public CDribble Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CDribble();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.OldRegion = null;
        player.DribbleStayTime = Time.time;
    }

    public override void Execute(CFieldPlayer player)
    {
        if (!player.HasBall() || !player.CanKick() || player.IsInvoking("jobJump"))
        {
            return;
        }

        // Staying in one region for DribbleMaxStep steps (sooner at a higher AILevel) counts as
        // stuck: the player then shoots from farther out or steps away.
        bool stuck = Time.time - player.DribbleStayTime > player.DribbleMaxStep * player.DribbleStepTime / player.AILevel;
        Vector3 target;
        // In the air the shot goes at once; ShootAuto picks the jump power itself.
        if (player.IsJumping())
        {
            player.GetBestShootTarget(out target);
            player.ShootAuto(target - player.Pos(), 1f);
            return;
        }
        if (player.CanShoot() && (player.InBestShootingArea() || stuck))
        {
            if (player.CanJump() && player.InBestShootingArea())
            {
                player.Jump();
                return;
            }
            player.GetBestShootTarget(out target);
            player.ShootAuto(target - player.Pos(), player.GetGoalDistanceRatio());
            return;
        }
        if (player.NeedPass())
        {
            CPlayerBase mate = player.FindPassTarget();
            player.Pass((mate.Pos() - player.Pos()).normalized, player.CalcPassPower(false, mate.Pos()));
            return;
        }

        CRegion region = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(player.Pos());
        // A step is taken on entering a new region.
        if (region == player.OldRegion && !stuck)
        {
            return;
        }
        if (stuck && player.InShootingArea())
        {
            player.ShootAuto(player.OpponentTeam.HomeGoal - player.Pos(), player.GetGoalDistanceRatio());
            return;
        }
        player.DecAllRegionVisit();
        player.IncRegionVisit(region);
        player.OldRegion = region;
        player.DribbleStayTime = Time.time;

        CRegion next = player.FindDribbleRegion(stuck);
        player.StartSeek(next != null ? next.Center : player.OpponentTeam.HomeGoal);
    }
    #endregion
}
