using UnityEngine;

/// <summary>
/// One side on "TeamA" or "TeamB" (tag = name): its keeper and field player, its goal and its
/// state machine. Team A defends the goal at -x, team B the one at +x.
/// </summary>
public class CSoccerTeam : MonoBehaviour {
	public enum SoccerColor { A, B, NONE }

	CSoccerTeamStateMachine _stateMachine;

	/// <summary>
	/// [0] the keeper, [1] the field player.
	/// </summary>
	public CPlayerBase[] Players;
	public int Score;
	public float CheckTime;
	public float CheckInterval = 0.3f;
	public CPlayerBase SupportingPlayer;
	public CPlayerBase Receiver;

	public int Index { get { return name == "TeamA" ? 0 : 1; } }
	public SoccerColor TeamColor { get { return Index == 0 ? SoccerColor.A : SoccerColor.B; } }
	public CSoccerTeam Opponent { get { return CSceneSingleton<CSoccerPitch>.Instance._team[1 - Index]; } }

	/// <summary>
	/// The centre of this team's goal line.
	/// </summary>
	public Vector3 HomeGoal { get { return new Vector3((Index == 0 ? -0.5f : 0.5f) * CSoccerPitch.FieldWidth, 0, 0); } }

	public CSoccerTeamStateMachine GetFSM() { return _stateMachine; }

	private void Awake() {
		_stateMachine = gameObject.AddComponent<CSoccerTeamStateMachine>();
		Players = new CPlayerBase[] { GetComponentInChildren<CGoalKeeper>(), GetComponentInChildren<CFieldPlayer>() };
	}

	/// <summary>
	/// Nine targets across this team's goal mouth, half a unit inside the posts: 0 on the right of
	/// an attacker facing the goal, 8 on its left.
	/// </summary>
	public Vector3 GetShootTarget(int i) {
		float half = CSoccerPitch.GoalWidth * 0.5f - 0.5f;
		float side = Index == 0 ? 1f : -1f;
		return HomeGoal + new Vector3(0, 0, side * (half - i * half / 4f));
	}

	public bool HasBall() {
		CPlayerBase owner = CSceneSingleton<CSoccerPitch>.Instance.BallPlayer;
		return owner != null && owner.Team == this;
	}

	public bool MessageHandler(CTelegram msg) {
		return _stateMachine.HandleMessage(msg);
	}

	/// <summary>
	/// false puts every player on its home region at once, stopped and facing the opponent goal;
	/// true lets a player who is not home arrive there.
	/// </summary>
	public void ReturnAllFieldPlayersToHome(bool isArrive) {
		foreach(CPlayerBase p in Players) {
			if(isArrive) {
				if(!p.InHomeRegion()) {
					p.StartArrive(p.HomeRegion().Center);
				}
			}
			else {
				p.transform.position = p.HomeRegion().Center;
				p.transform.rotation = Quaternion.LookRotation(Opponent.HomeGoal - HomeGoal);
				p.StopAll();
				p.Stop();
			}
		}
	}
}
