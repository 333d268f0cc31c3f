/*
 * Base class for the team states: OnMessage turns pitch-wide messages into team state changes. It
 * decides kick-off possession, records goals and settles the final result. Every message,
 * including unknown ones, is reported as handled by returning true.
 */
using UnityEngine;

public class CTeamState : CState<CSoccerTeam>
{
	#region Variables

    #endregion

    #region Properties

    #endregion

    #region Functions
    public override void Execute(CSoccerTeam team)
    {
		if(CSceneSingleton<CSoccerPitch>.Instance.TimeLeft <= 0)
		{
		}
    }

    public override bool OnMessage(CSoccerTeam team, CTelegram telegram)
	{
		switch ((STATE_EVENT_MSG_TYPE)telegram.Msg)
		{
			#region GLOBAL_KICK_OFF
			case STATE_EVENT_MSG_TYPE.GLOBAL_KICK_OFF:
				// Ignored until the ball is live; possession then picks attacking, defending or
				// fighting.
				if( CSceneSingleton<CSoccerPitch>.Instance.GameOn )
				{
					//patterns occur in GLB_Kick_Off:
					if (team.HasBall())
					{
						team.GetFSM().ChangeState(CAttacking.Instance);
					}

					else if (team.Opponent.HasBall())
					{
						team.GetFSM().ChangeState(CDefending.Instance);
					}

					else
					{
						team.GetFSM().ChangeState(CFighting.Instance);
					}
				}
				break;
			#endregion

			#region LB_GOAL
			//when the opponent scores
			case STATE_EVENT_MSG_TYPE.EVENT_SCORE:
				// Once the match is decided, further score messages are dropped.
				if(team.GetFSM().CurrentState == CGameWin.Instance || team.GetFSM().CurrentState == CGameLose.Instance)
				{
					return true;
				}
				// A match between ExtraInfo1 and this team's tag counts as a goal against this
				// team, which then takes the next kick-off. Otherwise this team is credited with
				// the goal.
				if( telegram.ExtraInfo1.ToString() == team.gameObject.tag)
				{
					//메시지 발송진영에서 골을 인정해준다.
					//update the next kick off team
					CSceneSingleton<CSoccerPitch>.Instance.NextAttackTeam = team.TeamColor;
					team.GetFSM().ChangeState(CGoalLoseStop.Instance);
				}
				else
				{
					//현재 진영에서 골을 인정해준다.
					team.Score++;
					// In survival mode, each goal credited to team B decrements SurvivalBall.
					if(CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode && team.TeamColor == CSoccerTeam.SoccerColor.B)
						CSceneSingleton<CSoccerPitch>.Instance.SurvivalBall--;
					CSceneSingleton<CSoccerPitch>.Instance.GameUI.UpdateScore(team.Index, team.Score);
					team.GetFSM().ChangeState(CGoalWinStop.Instance);
				}

				break;
			#endregion

			#region GLOBAL_PREPARE_FOR_KICK_OFF
			case STATE_EVENT_MSG_TYPE.GLOBAL_PREPARE_FOR_KICK_OFF:

				team.GetFSM().ChangeState(CPrepareForKickOff.Instance);
				break;
			#endregion

			#region EVENT_MSG_GAME_OVER
			case STATE_EVENT_MSG_TYPE.EVENT_MSG_GAME_OVER:
				// Win or loss follows the score. On a draw, only team A's instance turns on sudden
				// death; the game is kept running and another kick-off is prepared.
				if(team.Score > team.Opponent.Score)
				{
					team.GetFSM().ChangeState(CGameWin.Instance);
				}
				else if( team.Score < team.Opponent.Score)
				{
					team.GetFSM().ChangeState(CGameLose.Instance);
				}
				else
				{
					// 비긴상황일때는 서든 데스
					if(team.TeamColor == CSoccerTeam.SoccerColor.A)
						CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath = true;

					CSceneSingleton<CSoccerPitch>.Instance.GameState = CGameState.GAME_PLAYING;
					team.GetFSM().ChangeState(CPrepareForKickOff.Instance);
				}
				break;
			#endregion
			default:
				break;
		}

		return true;
	}
    #endregion
}
