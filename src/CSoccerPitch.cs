using UnityEngine;

/// <summary>
/// The field, centred on the origin, as a RegionX by RegionZ grid of regions (row 0 at the
/// smallest z); the two teams, the ball's owner, the clock and the goals. Team A attacks toward +x.
/// </summary>
public class CSoccerPitch : CSceneSingleton<CSoccerPitch> {
	public static float FieldWidth = 48f;
	public static float FieldHeight = 30f;
	/// <summary>
	/// The goal mouth; the goal boxes of the ball are this wide (z) and high.
	/// </summary>
	public static float GoalWidth = 10f;
	public static float GoalHeight = 3f;

	public int RegionX = 12;
	public int RegionZ = 5;
	public float RegionWidth { get; private set; }
	public float RegionHeight { get; private set; }
	CRegion[] _regions;

	public bool GameOn;
	public CGameState GameState;
	public float TimeLeft;
	public int SurvivalBall = 3;
	public int SurvivalBonusRound;
	public CSoccerTeam.SoccerColor NextAttackTeam;
	public CGameUI GameUI;
	/// <summary>
	/// [0] "TeamA", [1] "TeamB".
	/// </summary>
	public CSoccerTeam[] _team = new CSoccerTeam[2];
	public CPlayerBase[] Players;

	CPlayerBase _ballPlayer;
	bool _matchStarted;

	/// <summary>
	/// Every real change of owner tells the old and new owner, both teams (as a kick-off telegram)
	/// and the interface.
	/// </summary>
	public CPlayerBase BallPlayer {
		get { return _ballPlayer; }
		set {
			if(_ballPlayer == value) return;

			CPlayerBase old = _ballPlayer;
			_ballPlayer = value;
			if(old != null) old.OnHaveBallChange(false);
			if(value != null) value.OnHaveBallChange(true);

			foreach(CSoccerTeam team in _team) {
				CSceneSingleton<CDispatcher>.Instance.Dispatch(gameObject, team.gameObject, (int)STATE_EVENT_MSG_TYPE.GLOBAL_KICK_OFF, 0f, team.MessageHandler, null, null);
			}
			GameUI.OnBallOWnerChange(value != null ? value.Team.TeamColor : CSoccerTeam.SoccerColor.NONE);
		}
	}

	private void Awake() {
		RegionWidth = FieldWidth / RegionX;
		RegionHeight = FieldHeight / RegionZ;
		_regions = new CRegion[RegionX * RegionZ];
		for(int z = 0; z < RegionZ; z++) {
			for(int x = 0; x < RegionX; x++) {
				Vector3 leftTop = new Vector3(-FieldWidth * 0.5f + x * RegionWidth, 0, -FieldHeight * 0.5f + (z + 1) * RegionHeight);
				Vector3 rightBottom = new Vector3(leftTop.x + RegionWidth, 0, leftTop.z - RegionHeight);
				_regions[z * RegionX + x] = new CRegion(z * RegionX + x, leftTop, rightBottom, x, z);
			}
		}

		GameUI = (CGameUI)FindObjectOfType(typeof(CGameUI));
		foreach(CSoccerTeam team in FindObjectsOfType(typeof(CSoccerTeam))) {
			_team[team.name == "TeamA" ? 0 : 1] = team;
		}
	}

	/// <summary>
	/// Sets the match going; called on the first physics step, once every object has started.
	/// </summary>
	void startMatch() {
		_matchStarted = true;

		CSingleton<CSoccerParam>.Instance.SetupParameter();
		System.Array.Clear(CMonoSingleton<CPlayerSetting>.Instance.Statics, 0, CMonoSingleton<CPlayerSetting>.Instance.Statics.Length);
		CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath = false;

		Players = new CPlayerBase[_team[0].Players.Length + _team[1].Players.Length];
		_team[0].Players.CopyTo(Players, 0);
		_team[1].Players.CopyTo(Players, _team[0].Players.Length);

		foreach(CPlayerBase p in Players) {
			p.LoadCharacter();
			p.SetStat(p.Character.stat);
			CFieldPlayer fp = p as CFieldPlayer;
			if(fp != null) fp.BuildWeapon();

			// The keeper stands before its goal, the field player in its entry column, both on
			// the middle row.
			int x = p.Role == CPlayerRole.GoalKeeper ? 0 : RegionX / 2 - 1;
			if(p.Team.Index == 1) x = RegionX - 1 - x;
			p.DefaultRegion = GetRegion(x, RegionZ / 2).No;
			p.SetDefaultHomeRegion();
		}

		GameUI.InitUI();
		foreach(CSoccerTeam team in _team) {
			team.GetFSM().Init(team);
			team.GetFSM().ChangeState(CTeamEnter.Instance);
		}
	}

	/// <summary>
	/// Goals first, then possession: a free ball goes to the nearest player who can have it, a
	/// held one to the nearest tackling opponent who reaches it, unless the holder is tackling too
	/// (two tackles would otherwise trade the ball every step).
	/// </summary>
	private void FixedUpdate() {
		if(!_matchStarted) startMatch();

		CSoccerBall ball = CSceneSingleton<CSoccerBall>.Instance;
		if(!GameOn || !ball.gameObject.activeSelf) return;

		// A held ball is kept on the field, so only a free ball scores. Box i lies behind team i's
		// goal line, so team i concedes.
		Bounds bounds = ball.collider.bounds;
		for(int i = 0; i < 2 && _ballPlayer == null; i++) {
			if(ball.GoalBoxCollider[i].bounds.Intersects(bounds)) {
				GameOn = false;
				BallPlayer = null;
				CMonoSingleton<CPlayerSetting>.Instance.Statics[1 - i, 0]++;
				foreach(CSoccerTeam team in _team) {
					CSceneSingleton<CDispatcher>.Instance.Dispatch(gameObject, team.gameObject, (int)STATE_EVENT_MSG_TYPE.EVENT_SCORE, 0f, team.MessageHandler, _team[i].gameObject.tag, null);
				}
				return;
			}
		}

		CPlayerBase best = null;
		float bestDist = float.MaxValue;
		foreach(CPlayerBase p in Players) {
			if(_ballPlayer != null && (p.Team == _ballPlayer.Team || !p.IsTackle() || _ballPlayer.IsTackle())) continue;
			if(!p.CanHaveBall()) continue;

			float dist = (p.Pos() - ball.Pos()).sqrMagnitude;
			if(dist < bestDist) {
				best = p;
				bestDist = dist;
			}
		}
		if(best != null) BallPlayer = best;
	}

	/// <summary>
	/// B once the survival balls are gone, A once team A has beaten every survival nation.
	/// </summary>
	public CSoccerTeam.SoccerColor GetSurvivalResult() {
		if(SurvivalBall <= 0) return CSoccerTeam.SoccerColor.B;
		if(_team[0].Score >= CMonoSingleton<CPlayerSetting>.Instance.SurvivalNations.Count) return CSoccerTeam.SoccerColor.A;
		return CSoccerTeam.SoccerColor.NONE;
	}

	/// <summary>
	/// One human side. Read from the scene objects, since the interface asks while the scene loads.
	/// </summary>
	public bool IsSingleGame() {
		int humans = 0;
		foreach(CFieldPlayer p in FindObjectsOfType(typeof(CFieldPlayer))) {
			if(p.IsHuman) humans++;
		}
		return humans == 1;
	}

	public CRegion GetRegion(int no) {
		return _regions[no];
	}

	public CRegion GetRegion(int x, int z) {
		return _regions[z * RegionX + x];
	}

	/// <summary>
	/// The region under pos; a point off the field gives the nearest edge region.
	/// </summary>
	public CRegion FindRegion(Vector3 pos) {
		int x = Mathf.Clamp((int)((pos.x + FieldWidth * 0.5f) / RegionWidth), 0, RegionX - 1);
		int z = Mathf.Clamp((int)((pos.z + FieldHeight * 0.5f) / RegionHeight), 0, RegionZ - 1);
		return GetRegion(x, z);
	}
}
