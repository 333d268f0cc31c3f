/*
 * Kick-off state: entry shows the kick-off banner for the team due to attack and sends its field
 * players home. After two seconds of state time, Execute sets the keeper to tend goal and marks
 * the game as playing. If the ball is not live yet, the attacking team also spawns the ball in
 * front of a field player and sets GameOn. The team then moves to CFighting.
 */
using UnityEngine;

public class CKickOff : CTeamState
{
    #region Variables
    private static CKickOff _instance;
    #endregion

    #region Properties
	static public CKickOff Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CKickOff();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
				if(CSceneSingleton<CSoccerPitch>.Instance.NextAttackTeam == team.TeamColor)
				{
					CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowKickOff();
				}
				team.ReturnAllFieldPlayersToHome(true);
    }

    public override void Execute(CSoccerTeam team)
    {
		if(team.GetFSM().StateElapsed >= 2.0f)
        {
          CGoalKeeper gk = team.Players[0] as CGoalKeeper;
          gk.SetTeamState(CTendGoal.Instance);  

          CSceneSingleton<CSoccerPitch>.Instance.GameState = CGameState.GAME_PLAYING;
                        // GameOn works as a one-time latch: the first attacking team through here
                        // spawns the ball and sets it, so later frames skip this block.
                        if (CSceneSingleton<CSoccerPitch>.Instance.GameOn == false && CSceneSingleton<CSoccerPitch>.Instance.NextAttackTeam == team.TeamColor)
                        {
                            // POINT 군중노드를 추가할때는 fp의 array의 index를 변경해주어야 한다.
                            CFieldPlayer fp = team.Players[1] as CFieldPlayer;
                            if (CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
                            {
                                // In sudden death the ball goes to the field player of the pitch's
                                // first team, whichever team attacks.
                                fp = CSceneSingleton<CSoccerPitch>.Instance._team[0].Players[1] as CFieldPlayer;
                            }
                            if(!fp.IsHuman && fp.gameObject.activeSelf)
                                fp.SetTeamState(CChaseBall.Instance);
                            if (!fp.gameObject.activeSelf)
                            {
                                // An inactive field player cannot take the ball, so the opponent's
                                // field player is used instead. The ball spawns one unit along its
                                // forward vector.
                                fp = fp.OpponentTeam.Players[1] as CFieldPlayer;
                            }
                            CSceneSingleton<CSoccerBall>.Instance.gameObject.SetActive(true);
                            Vector3 ballpos = fp.Pos() + fp.transform.forward;
                            CSceneSingleton<CSoccerBall>.Instance.transform.position = ballpos;
                            CSceneSingleton<CSoccerPitch>.Instance.GameOn = true;
                        }

			// Keeps a state change made earlier in this step from being overwritten.
			if(team.GetFSM().CurrentState == _instance)
				team.GetFSM().ChangeState(CFighting.Instance);
        }
    }

    public override void Exit(CSoccerTeam team)
    {

    }
    #endregion
}
