/*
 * Field-player state, created once and shared by every player: Enter halts all movement, Execute
 * re-aims the player at the ball's current position each frame, and Exit clears the look target.
 */
using UnityEngine;

/// <summary>
/// Stands still and faces the ball.
/// </summary>
public class CWait : CState<CFieldPlayer>
{
    #region Variables
    private static CWait _instance;
    #endregion

    #region Properties
	static public CWait Instance
	{
		get {
            if (_instance == null)
            {
                _instance = new CWait();
            }
			return _instance;
		}
	}
    #endregion

    #region Functions
    public override void Enter(CFieldPlayer player)
    {
        player.StopAll();
        player.Stop();
    }

    public override void Execute(CFieldPlayer player)
    {
        player.LookAt = CSceneSingleton<CSoccerBall>.Instance.Pos();
    }

    public override void Exit(CFieldPlayer player)
    {
        // This is the same (-1, -1, -1) value that the exits of CReceiveBall and CTendGoal write.
        player.LookAt = new Vector3(-1, -1, -1);
    }
    #endregion
}
