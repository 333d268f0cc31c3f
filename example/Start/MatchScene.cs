/*
 * Builds a complete match scene in code from one MatchOptions value. Build opens a scene and
 * creates, in order, the setting and manager singletons, the pitch, the ball with its two goal
 * triggers, both teams, the cameras and the interface, then seeds Random and closes the scene.
 * Player and Equip give every player the same body, sounds and effects, Make creates and places
 * every object, and BuildUI hands the built players to CGameUI. Prefabs.Register must run before
 * any Prefabs.Effect call, since that call loads the registered effects through Resources.
 */
using UnityEngine;

/// <summary>
/// What the menu chooses before the match scene loads.
/// </summary>
public class MatchOptions
{
	public GameMode Mode = GameMode.ArcadeMode;
	public int League = 2;
	public int Stage = 1;
	public string NationA = "kor";
	public string NationB = "bra";
	/// <summary>
	/// With both false by default, neither field player is human unless the options say so.
	/// </summary>
	public bool HumanA = false;
	public bool HumanB = false;
	/// <summary>
	/// Copied into CSoccerPitch.TimeLeft, so the default match lasts 60 seconds.
	/// </summary>
	public float MatchTime = 60f;
	/// <summary>
	/// Assigned to Random.seed only after the whole scene is built.
	/// </summary>
	public int Seed = 1;
	public bool HideButtonTip = true;
}

/// <summary>
/// Builds the match scene in code, as the editor holds it: the persistent singletons, the pitch,
/// the ball, both teams, the cameras and the interface, with the inspector fields set.
/// </summary>
public static class MatchScene
{
	public static void Build(MatchOptions options)
	{
		Host.Clear();
		// Every object below is created between BeginScene and EndScene, and EndScene is the last
		// step of Build.
		Host.BeginScene();

		CPlayerSetting setting = Make("PlayerSetting", null).AddComponent<CPlayerSetting>();
		setting.Mode = options.Mode;
		setting.ArcadeLeague = options.League;
		setting.ArcadeStage = options.Stage;
		// Index 0 is team A and index 1 is team B, as for the goal boxes, teams and field players
		// below.
		setting.SelectedCharacter[0] = options.NationA;
		setting.SelectedCharacter[1] = options.NationB;
		setting.UserData.HideButtonTip = options.HideButtonTip;
		// The inspector's keeper dive reach: one region of the pitch (5 units), squared.
		Make("SoccerParam", null).AddComponent<CSoccerParam>().KeeperRangeSqrt = 25f;
		Make("AudioMgr", null).AddComponent<CAudioMgr>();
		Make("DialogMgr", null).AddComponent<CDialogMgr>();

		Make("Pitch", null).AddComponent<CSoccerPitch>().TimeLeft = options.MatchTime;

		GameObject ball = Make("Ball", null);
		ball.AddComponent<Rigidbody>().drag = 0.85f;
		ball.AddComponent<SphereCollider>().radius = 0.5f;
		CSoccerBall soccerBall = ball.AddComponent<CSoccerBall>();
		soccerBall.FenceSound = Sound("Fence");
		soccerBall.PlayerSound = Sound("Player");
		soccerBall.PostSound = Sound("Post");
		// Each goal box sits outside its end of the field: its centre is at x = ±(FieldWidth/2 +
		// 1), so with a depth of 2 it spans from the field edge to two units beyond it.
		const float depth = 2f;
		for (int i = 0; i < 2; i++)
		{
			GameObject box = Make(i == 0 ? "GoalBoxA" : "GoalBoxB", null);
			box.transform.position = new Vector3((i == 0 ? -1f : 1f) * (CSoccerPitch.FieldWidth * 0.5f + depth * 0.5f), 0f, 0f);
			BoxCollider collider = box.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			// The centre is raised by half the goal height so the box rests on y = 0 and reaches
			// exactly GoalHeight.
			collider.center = new Vector3(0f, CSoccerPitch.GoalHeight * 0.5f, 0f);
			collider.size = new Vector3(depth, CSoccerPitch.GoalHeight, CSoccerPitch.GoalWidth);
			// Slot 0 is the box on the negative-x end and slot 1 the box on the positive-x end.
			soccerBall.GoalBoxCollider[i] = collider;
		}

		// Must come before Equip and the Prefabs.Effect calls below, which load effects that
		// Register creates.
		Prefabs.Register();
		CFieldPlayer[] field = new CFieldPlayer[2];
		CGoalKeeper keeperA = null;
		for (int i = 0; i < 2; i++)
		{
			string team = i == 0 ? "TeamA" : "TeamB";
			GameObject teamObject = Make(team, null);
			teamObject.tag = team;
			// Teams go on layers 10 and 11, and Player copies the team's layer onto each player.
			teamObject.layer = 10 + i;
			teamObject.AddComponent<CSoccerTeam>();

			// Team A plays from negative x and team B from positive x: keepers stand at ±10 and
			// field players at ±3.
			GameObject keeper = Player(i == 0 ? "KeeperA" : "KeeperB", teamObject, (i == 0 ? -1f : 1f) * 10f);
			CGoalKeeper gk = keeper.AddComponent<CGoalKeeper>();
			gk.Hands = new Transform[] { Make("HandL", keeper, -0.3f, 1.2f, 0.5f).transform, Make("HandR", keeper, 0.3f, 1.2f, 0.5f).transform };
			Equip(gk, keeper);
			// Only team A's keeper is kept, because BuildUI wires only keeperA.
			if (i == 0) keeperA = gk;

			GameObject player = Player(i == 0 ? "PlayerA1" : "PlayerB1", teamObject, (i == 0 ? -1f : 1f) * 3f);
			Make("BulletPosition", player, 0f, 1.2f, 0.8f);
			Make("Arrow", player, 0f, 0.1f, 1f).SetActive(false);
			Make("Number", player, 0f, 2.2f, 0f);
			Make("fx_control_circle", player, 0f, 0.05f, 0f);
			CFieldPlayer fp = player.AddComponent<CFieldPlayer>();
			fp.IsHuman = i == 0 ? options.HumanA : options.HumanB;
			Equip(fp, player);
			fp.FxDashTrail = Prefabs.Effect("fx_dash_trail");
			fp.FxPlayerAttacked = Prefabs.Effect("fx_player_attacked");
			fp.FxPlayerCharging = Prefabs.Effect("fx_player_charging");
			fp.ChargeSound = Sound("Charge");
			fp.FireSound = Sound("Fire");
			fp.JumpSound = Sound("Jump");
			fp.FxShootCharge = Make("FxShootCharge", player, 0f, 1f, 0f);
			fp.FxShootCharge.SetActive(false);
			fp.FxAttackCharge = Make("FxAttackCharge", player, 0f, 1f, 0f);
			fp.FxAttackCharge.SetActive(false);
			fp.MPSlider = Make("MPSlider", player, 0f, 2.5f, 0f).AddComponent<UISlider>();
			// Created at the root, not under the player, and named AutoTargetMark1 or
			// AutoTargetMark2.
			fp.AutoTargetMark = Make("AutoTargetMark" + (i + 1), null);
			fp.AutoTargetMark.SetActive(false);
			field[i] = fp;
		}

		Make("MainCamera", null, 0f, 20f, -20f).AddComponent<Camera>().gameObject.tag = "MainCamera";
		GameObject goalCamera = Make("GoalCamera", null, 0f, 5f, -10f);
		goalCamera.tag = "GoalCamera";
		goalCamera.AddComponent<Camera>();
		goalCamera.AddComponent<CGoalCamera>();
		GameObject jumpCamera = Make("JumpCamera", null, 0f, 5f, -10f);
		jumpCamera.tag = "JumpCamera";
		jumpCamera.AddComponent<Camera>();
		jumpCamera.AddComponent<CJumpCamera>();

		BuildUI(field, keeperA);

		// Seeding last leaves the random sequence untouched by anything done while building.
		Random.seed = options.Seed;
		Host.EndScene();
	}

	/// <summary>
	/// A player body as every player has it; the caller adds the player script and its fields.
	/// </summary>
	static GameObject Player(string name, GameObject team, float x)
	{
		// x is the world position along the pitch; height and depth are zero, and the object is
		// parented to the team.
		GameObject go = Make(name, team, x, 0f, 0f);
		go.layer = team.layer;
		go.AddComponent<Rigidbody>().mass = 70f;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A 1×2×1 box centred at height 1 spans from the ground to two units up.
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(1f, 2f, 1f);
		go.AddComponent<Animator>();
		CBody body = go.AddComponent<CBody>();
		body.Head = Make("Head", go, 0f, 1.8f, 0f).transform;
		body.LeftHand = Make("LeftHand", go, -0.4f, 1.1f, 0f).transform;
		body.RightHand = Make("RightHand", go, 0.4f, 1.1f, 0f).transform;
		body.LeftShoe = Make("LeftShoe", go, -0.15f, 0f, 0f).transform;
		body.RightShoe = Make("RightShoe", go, 0.15f, 0f, 0f).transform;
		Make("Mesh", go).AddComponent<SkinnedMeshRenderer>();
		Make("fx_player_dash_trail", go);
		return go;
	}

	/// <summary>
	/// Shared by keepers and field players through CPlayerBase, so both get the same tackle effect
	/// and sounds.
	/// </summary>
	static void Equip(CPlayerBase player, GameObject go)
	{
		player.FxTackleTrace = Make("FxTackleTrace", go);
		player.FxTacklePrefab = Prefabs.Effect("fx_tackle");
		player.TackleSound = Sound("Tackle");
		// Each array holds two variants.
		player.KickSound = new AudioClip[] { Sound("Kick0"), Sound("Kick1") };
		player.DamageSound = new AudioClip[] { Sound("Damage0"), Sound("Damage1") };
	}

	/// <summary>
	/// A blank placeholder for a sound of the scene's audio assets.
	/// </summary>
	public static AudioClip Sound(string name)
	{
		// The clip carries only its name, so a sound can be matched by name.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static void BuildUI(CFieldPlayer[] field, CGoalKeeper keeperA)
	{
		GameObject root = Make("UI Root", null);
		CGameUI ui = Make("GameUI", root).AddComponent<CGameUI>();
		GameObject u = ui.gameObject;

		// Hidden returns the object it deactivates, so creation, hiding and assignment fit on one
		// line.
		ui.OptionPanel = Hidden(Make("OptionPanel", u));
		ui.OptionPanel.AddComponent<COptionPanel>();
		Label("Label", Make("ButtonOk", ui.OptionPanel));
		Label("Label", Make("ButtonCancel", ui.OptionPanel));
		Make("ButtonSize", ui.OptionPanel).AddComponent<UISlider>();
		Make("LeftHanded", ui.OptionPanel).AddComponent<UIToggle>();
		// Adds toggles Button1 to Button3 under the option panel.
		for (int j = 1; j <= 3; j++)
		{
			Make("Button" + j, ui.OptionPanel).AddComponent<UIToggle>();
		}
		ui.ResultPanel = Hidden(Make("ResultPanel", u));
		ui.ResultPanel.AddComponent<CDialog>();
		ui.FxKickOff = Hidden(Make("FxKickOff", u));
		ui.KickOffSound = Sound("KickOff");
		ui.TimeOverSound = Sound("TimeOver");
		ui.GoalSound = Sound("Goal");
		ui.GoalWin = Sound("GoalWin");
		ui.GoalLose = Sound("GoalLose");
		ui.SuddenDeathClip = Sound("SuddenDeath");
		ui.FxTimeOver = Hidden(Make("FxTimeOver", u));
		ui.LabelGameGoal = Hidden(Make("LabelGameGoal", u));
		// The goal effect shows the goal label and, once played, has CGameUI hide it.
		UIPlayTween goal = Make("FxGameGoal", u).AddComponent<UIPlayTween>();
		goal.tweenTarget = ui.LabelGameGoal;
		goal.eventReceiver = u;
		// When the two-second tween ends, the message goes to the GameUI object itself, which
		// hides the goal label.
		goal.callWhenFinished = "endGameGoal";
		goal.duration = 2f;
		ui.FxGameGoal = new UIPlayTween[] { goal };
		ui.FxSuddenDeath = Hidden(Make("FxSuddenDeath", u));
		ui.SuddenDeathBoard = Hidden(Make("SuddenDeathBoard", u));
		ui.TimeBoard = Make("TimeBoard", u);
		ui.SurvivalBoard = Make("SurvivalBoard", u);
		Label("Label", ui.SurvivalBoard);
		// The ball count is a label placed directly under GameUI, not under SurvivalBoard.
		ui.SurvivalBall = Label("SurvivalBall", u).gameObject;
		ui.TipObject = Hidden(Make("TipObject", u));
		ui.TestButtons = new GameObject[] { Make("TimeButton", u), Make("StopButton", u) };
		ui.TutorialBox = Make("TutorialBox", u);
		Label("Label", ui.TutorialBox);
		// Hidden only after its Label child is added; deactivating the box also hides that child.
		Hidden(ui.TutorialBox);

		ui.RoundGirl = Make("RoundGirl", u);
		Make("BonusBallLabel", ui.RoundGirl);
		Label("Label", ui.RoundGirl);
		for (int i = 1; i <= 2; i++)
		{
			GameObject p = Make("Player" + i, ui.RoundGirl);
			p.AddComponent<UIPlayTween>();
			p.AddComponent<UISprite>();
			Label("Name", p);
		}
		// Hidden only after all its children are built, like TutorialBox.
		Hidden(ui.RoundGirl);

		ui.PlayerCamera = new Camera[] { Make("PlayerCamera1", u).AddComponent<Camera>(), Make("PlayerCamera2", u).AddComponent<Camera>() };
		ui.playerA = field[0];
		ui.playerB = field[1];
		ui.keeperA = keeperA;

		ui.Joystick = new Transform[2];
		for (int k = 0; k < 2; k++)
		{
			// Slot 0 is the right-handed stick and slot 1 the left-handed one; both are built the
			// same way, and each holds Player1 and Player2 with a MoveTurn joystick and three
			// labelled buttons.
			GameObject stick = Make(k == 0 ? "JoystickRight" : "JoystickLeft", u);
			for (int i = 1; i <= 2; i++)
			{
				GameObject p = Make("Player" + i, stick);
				Make("MoveTurn", p).AddComponent<EasyJoystick>();
				for (int j = 1; j <= 3; j++)
				{
					GameObject button = Make("Button" + j, p);
					// The left anchor of every button sprite targets UI Root, not its own parent.
					button.AddComponent<UISprite>().leftAnchor.target = root.transform;
					Label("Label", button);
				}
			}
			ui.Joystick[k] = stick.transform;
		}

		ui.TackleGuage = Guage("TackleGuage", u);
		ui.FireGuage = Guage("FireGuage", u);
		ui.JumpGuage = Guage("JumpGuage", u);
		ui.TackleLabels = Make("TackleLabels", u);
		ui.DashLabels = Make("DashLabels", u);
		ui.ActiveTackle = Make("ActiveTackle", u);
		ui.ActiveDash = Make("ActiveDash", u);
		ui.ActiveFire = Make("ActiveFire", u);
		ui.ActiveJump = Make("ActiveJump", u);

		ui.Score = new UILabel[] { Label("ScoreA", u), Label("ScoreB", u) };
		ui.TimeLabel = Label("TimeLabel", u);
		ui.Nation = new UILabel[] { Label("NationA", u), Label("NationB", u) };
		ui.Flag = new UISprite[] { Make("FlagA", u).AddComponent<UISprite>(), Make("FlagB", u).AddComponent<UISprite>() };
	}

	/// <summary>
	/// Returns the eight cells, named name0 to name7, and not their parent; the caller keeps only
	/// the cells.
	/// </summary>
	static GameObject[] Guage(string name, GameObject parent)
	{
		GameObject g = Make(name, parent);
		GameObject[] cells = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			cells[i] = Make(name + i, g);
		}
		return cells;
	}

	static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The coordinates are local to the parent, so with no parent they are world coordinates.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// The parent is set before the position, so the position below counts from the parent.
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
}
