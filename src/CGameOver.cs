/*
 * End-of-match team state: only team A opens the result screen, so the shared UI is driven by a
 * single team. Every player of the team is sent an EVENT_MSG_GAME_RESULT message. Execute and Exit
 * do nothing, so the team stays here.
 */
using UnityEngine;

public class CGameOver : CTeamState
{
    #region Variables
    private static CGameOver _instance;
    #endregion

    #region Properties
	static public CGameOver Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CGameOver();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CSoccerTeam team)
    {
		if(team.TeamColor == CSoccerTeam.SoccerColor.A)
		{
			CSceneSingleton<CSoccerPitch>.Instance.GameUI.ShowResult();
		}
		
		foreach (CPlayerBase pb in team.Players)
		{
			// Sent with zero delay, with the player's own MessageHandler passed as the callback.
			CSceneSingleton<CDispatcher>.Instance.Dispatch(team.gameObject, pb.gameObject, (int)STATE_EVENT_MSG_TYPE.EVENT_MSG_GAME_RESULT, 0f, new HandleMessageDel (pb.MessageHandler), null, null);
		}
    }

    public override void Execute(CSoccerTeam team)
    {

    }

    public override void Exit(CSoccerTeam team)
    {

    }
    #endregion
}
