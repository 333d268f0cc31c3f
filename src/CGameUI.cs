/*
 * Runs the in-match HUD for a two-team soccer game. It sets up the touch joystick and buttons from
 * player settings, counts the match clock down in Update, and redraws button fills, the time label
 * and gauge segments every 0.1 s once InitUI has started updateUI. It also shows kick-off, goal,
 * time-over, sudden-death, round and tutorial overlays. State is shared through the static cameras
 * and the CSoccerPitch and CPlayerSetting singletons. Unity calls OnEnable before Start, so
 * setJoystick fills _buttonSprite and _buttonLabel before updateUI reads them, and Start caches
 * the cameras before ShowGoal uses them.
 */
using TalsaVan;
using System.Collections;
using UnityEngine;

public class CGameUI : MonoBehaviour
{
	/// <summary>
	/// Number of segments in each gauge; updateUI reads this many entries from TackleGuage,
	/// FireGuage and JumpGuage, so each array needs at least 8 elements.
	/// </summary>
	private const int MaxGuage = 8;

	/// <summary>
	/// Static, so it is shared by every instance; when true, switchPlayerCamera may switch player
	/// cameras and jobSwitchGoalCamera leaves the main and goal cameras alone.
	/// </summary>
	public static bool IsCinemaMode = false;
	public GameObject OptionPanel;

	public GameObject FxKickOff;
	public GameObject FxTimeOver;
	public UIPlayTween[] FxGameGoal;
	public GameObject LabelGameGoal;

	public GameObject ResultPanel;

	public GameObject FxSuddenDeath;
	public GameObject SuddenDeathBoard;
	public AudioClip  SuddenDeathClip;

	public GameObject TimeBoard;
	public GameObject SurvivalBoard;
	public GameObject SurvivalBall;
	public GameObject TipObject;
	public GameObject[] TestButtons;

	public GameObject TutorialBox;
	/// <summary>
	/// 0 means no tutorial; InitUI sets it to the stage number for league 1 arcade stages 1 to 3.
	/// </summary>
	private int tutorialStage; // 튜토리얼 스테이지
	/// <summary>
	/// Time.time of the last ShowTutorial call; jobTutorial hides the box once 5 seconds have
	/// passed since then.
	/// </summary>
	private float tutorialTime;

	public GameObject RoundGirl;

	/// <summary>
	/// The three static cameras are found by tag in Start.
	/// </summary>
	public static Camera MainCamera;
	public static Camera GoalCamera;
	public static Camera JumpCamera;
	public Camera[] PlayerCamera;

	public CFieldPlayer playerA;
	public CFieldPlayer playerB;
	public CGoalKeeper keeperA;
	public Transform[] Joystick;

	/// <summary>
	/// Set by OnBallOWnerChange: true when color is B. It picks whether the first gauge and active
	/// marker follow TackleMP or DashMP.
	/// </summary>
	private bool isTackle;
	public GameObject[] TackleGuage;
	public GameObject[] FireGuage;
	public GameObject[] JumpGuage;

	public GameObject TackleLabels;
	public GameObject DashLabels;
	public GameObject ActiveTackle;
	public GameObject ActiveDash;
	public GameObject ActiveFire;
	public GameObject ActiveJump;

	public UILabel[] Score;
	public UILabel TimeLabel;
	public UILabel[] Nation;
	public UISprite[] Flag;

	public AudioClip TimeOverSound;
	public AudioClip KickOffSound;
	public AudioClip GoalSound;
	public AudioClip GoalWin;
	public AudioClip GoalLose;

	private float _time;
	private GameObject[] _roundPlayer = new GameObject[2];
	/// <summary>
	/// Last whole second written to TimeLabel; it starts at -1 so the first updateUI always writes
	/// the label.
	/// </summary>
	private int _previousTime = -1;

	/// <summary>
	/// Indexed [player slot, button]; setJoystick fills it, and entries stay null for disabled or
	/// missing buttons, so callers check for null.
	/// </summary>
	private UILabel[,] _buttonLabel = new UILabel[2, 3];

	private UISprite[,] _buttonSprite = new UISprite[2, 3];

	public Vector3 _shootDir = new Vector3(-1f, 0f, 0f);

	public float _shootAngle;

	/// <summary>
	/// Stops a second pause dialog from opening; either option dialog callback clears it.
	/// </summary>
	private bool _paused;

	/// <summary>
	/// Runs again each time the object is re-enabled, which reapplies the current control settings.
	/// </summary>
	private void OnEnable()
	{
		setJoystick();
	}

	/// <summary>
	/// Acts only in a single game. It activates the right- or left-handed joystick root, scales the
	/// move zone and the first button from ButtonSize, and shows or hides each player's three
	/// buttons from ButtonEnable. It caches their sprites and labels for updateUI and
	/// OnBallOWnerChange.
	/// </summary>
	private void setJoystick()
	{
		if (CSceneSingleton<CSoccerPitch>.Instance.IsSingleGame())
		{
			Transform joystick = null;
			bool isLeftHanded = CMonoSingleton<CPlayerSetting>.Instance.UserData.isLeftHanded;
			if (!isLeftHanded)
			{
				Joystick[0].gameObject.SetActive(true);
				Joystick[1].gameObject.SetActive(false);
				joystick = Joystick[0];
			}
			else
			{
				Joystick[0].gameObject.SetActive(false);
				Joystick[1].gameObject.SetActive(true);
				joystick = Joystick[1];
			}
			// Example: ButtonSize 0.5 gives scale 1.0, so zone radius 50, touch size 90 and a 200
			// px button; ButtonSize 0 gives scale 0.5, so 25, 45 and 100.
			float scale = 0.5f + CMonoSingleton<CPlayerSetting>.Instance.UserData.ButtonSize;
			if (joystick != null)
			{
				// Children are expected as "Player1" and "Player2", each holding "MoveTurn" and
				// "Button1" to "Button3".
				for (int i = 0; i < 2; i++)
				{
					string playerName = "Player" + (i + 1);
					Transform moveTurn = joystick.FindChild(playerName + "/MoveTurn");
					if (moveTurn != null)
					{
						EasyJoystick easyJoystick = moveTurn.GetComponent<EasyJoystick>();
						if (easyJoystick != null)
						{
							easyJoystick.ZoneRadius = 50f * scale;
							easyJoystick.TouchSize = 90f * scale;
						}
					}
					for (int j = 0; j < 3; j++)
					{
						string name = playerName + "/Button" + (j + 1);
						Transform button = joystick.FindChild(name);
						if (button != null)
						{
							// ButtonEnable is indexed by button number only, so both players share
							// the same enabled set.
							if (!CMonoSingleton<CPlayerSetting>.Instance.ButtonEnable[j])
							{
								button.gameObject.SetActive(false);
							}
							else
							{
								button.gameObject.SetActive(true);
								UIWidget widget = button.GetComponent<UIWidget>();
								if (j == 0)
								{
									// SetAnchor overwrites the relative anchor values, so they are
									// saved here and restored after the call; only the pixel
									// offsets change with buttonSize.
									float[] relativeAnchors = new float[4]
									{
										widget.leftAnchor.relative,
										widget.rightAnchor.relative,
										widget.topAnchor.relative,
										widget.bottomAnchor.relative
									};
									int buttonSize = (int)(200f * scale);
									if (!isLeftHanded)
									{
										// Offsets follow NGUI's left, bottom, right, top order;
										// this layout mirrors the left-handed one below, which
										// sits 10 px in from the opposite side.
										widget.SetAnchor(widget.leftAnchor.target.gameObject, -buttonSize, 10, -10, buttonSize);
									}
									else
									{
										widget.SetAnchor(widget.leftAnchor.target.gameObject, 10, 10, buttonSize, buttonSize);
									}
									widget.leftAnchor.relative = relativeAnchors[0];
									widget.rightAnchor.relative = relativeAnchors[1];
									widget.topAnchor.relative = relativeAnchors[2];
									widget.bottomAnchor.relative = relativeAnchors[3];
								}
								else
								{
									// Buttons other than the first keep their anchor layout and
									// are not resized.
									widget.ResetAnchors();
								}
								_buttonSprite[i, j] = button.GetComponent<UISprite>();
								Transform label = button.FindChild("Label");
								if (label != null)
								{
									_buttonLabel[i, j] = label.GetComponent<UILabel>();
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The goal and jump cameras start disabled, so only the main camera renders until a goal
	/// switches them. timeScale is reset in case it was left at another value.
	/// </summary>
	private void Start()
	{
		MainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
        GoalCamera = GameObject.FindGameObjectWithTag("GoalCamera").camera;
        JumpCamera = GameObject.FindGameObjectWithTag("JumpCamera").camera;
        GoalCamera.enabled = false;
        JumpCamera.enabled = false;

        TalsaVan.CExtension.SetChildActive(RoundGirl, "BonusBallLabel", false);

        if (Time.timeScale != 1.0f)
        {
            Time.timeScale = 1.0f;
        }
        // Test buttons are hidden at every start.
        foreach (var btn in TestButtons)
        {
            btn.SetActive(false);
        }
    }

	/// <summary>
	/// Must be called for the HUD to refresh, because it starts updateUI every 0.1 s. Survival mode
	/// shows the round board and ball count instead of the clock and skips the round girl. In
	/// league 1 arcade stages 1 to 3, it starts the tutorial and its hide loop.
	/// </summary>
	public void InitUI()
	{
		for (int i = 0; i < 2; i++)
		{
			Score[i].text = "0";
		}
		UpdateNation();
		if (CMonoSingleton<CPlayerSetting>.Instance.Mode != GameMode.SurvivalMode)
		{
			ShowRoundGirl();
		}
		InvokeRepeating("updateUI", 0f, 0.1f);
		if (CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
		{
			SurvivalBoard.SetActive(true);
			// ShowRoundGirl is skipped in survival mode, so the round label is filled directly
			// here.
			updateRound();
			SurvivalBall.SetActive(true);
			TimeBoard.SetActive(false);
		}
		else
		{
			SurvivalBoard.SetActive(false);
			SurvivalBall.SetActive(false);
			TimeBoard.SetActive(true);
		}
		tutorialStage = 0;
		if (CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.ArcadeMode)
		{
			CArcadeStage cArcadeStage = CMonoSingleton<CPlayerSetting>.Instance.GetCurrentArcadeStage();
			if (cArcadeStage.league == 1 && cArcadeStage.stageNo <= 3)
			{
				tutorialStage = cArcadeStage.stageNo;
				ShowTutorial("TeachMove");
				StartCoroutine(jobTutorial());
			}
		}
	}

	/// <summary>
	/// The clock only counts down outside sudden death and survival mode. When it reaches zero
	/// during play, this stops play, clears the ball owner, sends game over to both teams, and
	/// shows time over. Setting GAME_END makes this block run once, and TimeLeft 0 keeps the label
	/// at 00:00.
	/// </summary>
	private void Update()
	{
		if (!CMonoSingleton<CPlayerSetting>.Instance.IsSuddenDeath)
		{
			if (CSceneSingleton<CSoccerPitch>.Instance.GameOn && CMonoSingleton<CPlayerSetting>.Instance.Mode != GameMode.SurvivalMode)
			{
				CSceneSingleton<CSoccerPitch>.Instance.TimeLeft -= Time.deltaTime;
			}
			if (CSceneSingleton<CSoccerPitch>.Instance.TimeLeft <= 0f && CSceneSingleton<CSoccerPitch>.Instance.GameState == CGameState.GAME_PLAYING)
			{
				CSceneSingleton<CSoccerPitch>.Instance.GameOn = false;
				CSceneSingleton<CSoccerPitch>.Instance.BallPlayer = null;
				for (int i = 0; i < 2; i++)
				{
					// Each team is sent the game over message through its own handler.
					CSceneSingleton<CDispatcher>.Instance.Dispatch(base.gameObject, CSceneSingleton<CSoccerPitch>.Instance._team[i].gameObject, (int)STATE_EVENT_MSG_TYPE.EVENT_MSG_GAME_OVER, 0f, CSceneSingleton<CSoccerPitch>.Instance._team[i].MessageHandler, null, null);
				}
				ShowTimeOver();
				CSceneSingleton<CSoccerPitch>.Instance.GameState = CGameState.GAME_END;
				CSceneSingleton<CSoccerPitch>.Instance.TimeLeft = 0f;
			}
		}
		// Releasing Escape opens the same pause dialog as the pause button; _paused stops it from
		// stacking.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnButtonPauseUp();
		}
	}

	/// <summary>
	/// Checks once a second for as long as the coroutine runs. Example: a message shown at t=10 is
	/// hidden on the first check at or after t=15.
	/// </summary>
	private IEnumerator jobTutorial()
	{
		while (true)
		{
			if (5f <= Time.time - tutorialTime)
			{
				HideTutorial();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Uses each team's Players[1] nation: upper case for the label, lower case as the flag sprite
	/// name.
	/// </summary>
	public void UpdateNation()
	{
		for (int i = 0; i < 2; i++)
		{
			string nation = CSceneSingleton<CSoccerPitch>.Instance._team[i].Players[1].Nation;
			Nation[i].text = nation.ToUpper();
			Flag[i].spriteName = nation.ToLower();
		}
	}

	/// <summary>
	/// index is 1-based: index 1 enables only PlayerCamera[0], and 0 disables all of them.
	/// </summary>
	private void switchPlayerCamera(int index)
	{
		if (IsCinemaMode)
		{
			for (int i = 0; i < PlayerCamera.Length; i++)
			{
				PlayerCamera[i].enabled = index == i + 1;
			}
		}
	}

	/// <summary>
	/// Restores normal speed so a pause or tip that left timeScale at 0 does not carry over.
	/// </summary>
	private void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Clamps to 0..1, and punches the scale only when the fill newly reaches 1, so repeated calls
	/// at 1 do not punch again.
	/// </summary>
	private void changeButtonFill(UISprite sprite, float fillAmount)
	{
		fillAmount = Mathf.Clamp01(fillAmount);
		if (sprite != null)
		{
			if (sprite.fillAmount != fillAmount && fillAmount == 1f)
			{
				iTween.PunchScale(sprite.gameObject, Vector3.one * 0.15f, 0.5f);
			}
			sprite.fillAmount = fillAmount;
		}
	}

	/// <summary>
	/// Runs every 0.1 s. For the human player on team 0, button 1 is full while holding the ball;
	/// otherwise it shows MP against FireMP. Button 2 shows MP against DashMP with the ball and
	/// TackleMP without it. Button 3 always shows MP against JumpShootMP.
	/// </summary>
	private void updateUI()
	{
		for (int i = 0; i < 1; i++)
		{
			CFieldPlayer cFieldPlayer = CSceneSingleton<CSoccerPitch>.Instance._team[i].Players[1] as CFieldPlayer;
			if (cFieldPlayer.IsHuman)
			{
				if (cFieldPlayer.HasBall())
				{
					changeButtonFill(_buttonSprite[i, 0], 1f);
					changeButtonFill(_buttonSprite[i, 1], cFieldPlayer.MP / cFieldPlayer.DashMP);
					changeButtonFill(_buttonSprite[i, 2], cFieldPlayer.MP / cFieldPlayer.JumpShootMP);
				}
				else
				{
					changeButtonFill(_buttonSprite[i, 0], cFieldPlayer.MP / cFieldPlayer._Weapon.FireMP);
					changeButtonFill(_buttonSprite[i, 1], cFieldPlayer.MP / cFieldPlayer.TackleMP);
					changeButtonFill(_buttonSprite[i, 2], cFieldPlayer.MP / cFieldPlayer.JumpShootMP);
				}
			}
		}
		// Truncates to whole seconds and rewrites the label only when the second changes; 125.7
		// becomes 125 and shows "02:05".
		int timeLeft = (int)CSceneSingleton<CSoccerPitch>.Instance.TimeLeft;
		if (timeLeft != _previousTime)
		{
			int minutes = timeLeft / 60;
			int seconds = timeLeft % 60;
			TimeLabel.text = string.Format("{0:D2}:{1:D2}", minutes, seconds);
			_previousTime = timeLeft;
		}
		// The gauges always follow team 0's Players[1], whatever its IsHuman value.
		CFieldPlayer player = CSceneSingleton<CSoccerPitch>.Instance._team[0].Players[1] as CFieldPlayer;
		float tackleDashRatio;
		if (isTackle)
		{
			tackleDashRatio = Mathf.Clamp01(player.MP / player.TackleMP);
		}
		else
		{
			tackleDashRatio = Mathf.Clamp01(player.MP / player.DashMP);
		}
		float fireRatio = Mathf.Clamp01(player.MP / player._Weapon.FireMP);
		float jumpRatio = Mathf.Clamp01(player.MP / player.JumpShootMP);
		for (int j = 0; j < MaxGuage; j++)
		{
			// Segment j lights when the ratio reaches (j+1)/8. Example: MP 30 against TackleMP 60
			// gives 0.5, so segments 0 to 3 are on and 4 to 7 are off.
			float segmentLevel = (j + 1) / 8f;
			if (segmentLevel <= tackleDashRatio)
			{
				TackleGuage[j].SetActive(true);
			}
			else
			{
				TackleGuage[j].SetActive(false);
			}
			if (segmentLevel <= fireRatio)
			{
				FireGuage[j].SetActive(true);
			}
			else
			{
				FireGuage[j].SetActive(false);
			}
			if (segmentLevel <= jumpRatio)
			{
				JumpGuage[j].SetActive(true);
			}
			else
			{
				JumpGuage[j].SetActive(false);
			}
		}
		// Active markers show once MP covers the full cost (ratio 1), and are toggled only when
		// their state changes.
		if (isTackle)
		{
			if (ActiveTackle.activeSelf && tackleDashRatio < 1f)
			{
				ActiveTackle.SetActive(false);
			}
			if (!ActiveTackle.activeSelf && 1f <= tackleDashRatio)
			{
				ActiveTackle.SetActive(true);
			}
		}
		else
		{
			if (ActiveDash.activeSelf && tackleDashRatio < 1f)
			{
				ActiveDash.SetActive(false);
			}
			if (!ActiveDash.activeSelf && 1f <= tackleDashRatio)
			{
				ActiveDash.SetActive(true);
			}
		}
		if (ActiveFire.activeSelf && fireRatio < 1f)
		{
			ActiveFire.SetActive(false);
		}
		if (!ActiveFire.activeSelf && 1f <= fireRatio)
		{
			ActiveFire.SetActive(true);
		}
		if (ActiveJump.activeSelf && jumpRatio < 1f)
		{
			ActiveJump.SetActive(false);
		}
		if (!ActiveJump.activeSelf && 1f <= jumpRatio)
		{
			ActiveJump.SetActive(true);
		}
	}

	public void UpdateScore(int index, int score)
	{
		Score[index].text = score.ToString();
		iTween.PunchScale(Score[index].gameObject, Vector3.one * 2f, 0.6f);
	}

	/// <summary>
	/// Survival only: the round is team 0's score plus 1, and it is labelled final once it reaches
	/// the count of SurvivalNations; with 10 nations, score 9 gives round 10, the final round.
	/// Every fifth round grants one extra ball, at most once per round, because SurvivalBonusRound
	/// records the last rewarded round.
	/// </summary>
	private void updateRound()
	{
        TalsaVan.CExtension.SetChildActive(RoundGirl, "BonusBallLabel", false);
        if (CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode)
		{
			int round = CSceneSingleton<CSoccerPitch>.Instance._team[0].Score + 1;
			string roundText = string.Empty;
			if (round < CMonoSingleton<CPlayerSetting>.Instance.SurvivalNations.Count)
			{
				roundText = string.Format(Localization.Get("Round"), round);
			}
			else
			{
				roundText = Localization.Get("FinalRound");
			}

            if (0 < round && round % 5 == 0)
            {
                if (CSceneSingleton<CSoccerPitch>.Instance.SurvivalBonusRound < round)
                {
                    TalsaVan.CExtension.SetChildActive(RoundGirl, "BonusBallLabel", true);

                    CSceneSingleton<CSoccerPitch>.Instance.SurvivalBall++;
                    CSceneSingleton<CSoccerPitch>.Instance.SurvivalBonusRound = round;
                }
            }
            SurvivalBall.GetComponent<UILabel>().text = CSceneSingleton<CSoccerPitch>.Instance.SurvivalBall.ToString();

			CExtension.SetChildLabel(SurvivalBoard, "Label", roundText);
			CExtension.SetChildLabel(RoundGirl, "Label", roundText);
		}
	}

	public void ShowKickOff()
	{
		FxKickOff.gameObject.SetActive(true);
		CSingleton<CAudioMgr>.Instance.PlaySound(KickOffSound, string.Empty);
	}

	/// <summary>
	/// While button tips are not hidden, the tip is shown and time freezes at 0 until
	/// OnClickHideTip restores it.
	/// </summary>
	public void HideKickOff()
	{
		FxKickOff.gameObject.SetActive(false);
		if (!CMonoSingleton<CPlayerSetting>.Instance.UserData.HideButtonTip)
		{
			TipObject.SetActive(true);
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// HideTimeOver is invoked by name after 1.5 s, so renaming it breaks the auto-hide.
	/// </summary>
	public void ShowTimeOver()
	{
		FxTimeOver.gameObject.SetActive(true);
		CSingleton<CAudioMgr>.Instance.PlaySound(TimeOverSound, string.Empty);
		Invoke("HideTimeOver", 1.5f);
	}

	public void HideTimeOver()
	{
		FxTimeOver.gameObject.SetActive(false);
	}

	/// <summary>
	/// Points the goal camera at the scorer and switches to it, then plays the goal sound followed
	/// by the win or lose clip. In a tutorial stage, once Statics[0,0] is at least 1, TimeLeft
	/// drops to 1 so the match ends about a second later.
	/// </summary>
	public void ShowGoal(bool isWin, Transform player)
	{
		foreach (UIPlayTween tween in FxGameGoal)
		{
			tween.Play(true);
		}
		GoalCamera.gameObject.GetComponent<CGoalCamera>().target = player;
		StartCoroutine("jobSwitchGoalCamera", true);
		CSingleton<CAudioMgr>.Instance.PlaySound(GoalSound, string.Empty);
		if (isWin)
		{
			CSingleton<CAudioMgr>.Instance.PlaySound(GoalWin, string.Empty);
		}
		else
		{
			CSingleton<CAudioMgr>.Instance.PlaySound(GoalLose, string.Empty);
		}
		if (tutorialStage != 0 && 1 <= CMonoSingleton<CPlayerSetting>.Instance.Statics[0, 0])
		{
			CSceneSingleton<CSoccerPitch>.Instance.TimeLeft = 1f;
		}
	}

	/// <summary>
	/// The main camera returns after the 0.6 s delay in jobSwitchGoalCamera.
	/// </summary>
	public void HideGoal()
	{
		StartCoroutine("jobSwitchGoalCamera", false);
	}

	/// <summary>
	/// The active-state guard stops repeated calls from replaying the clip. HideSuddenDeath only
	/// hides the effect, so the board stays up and the time board stays hidden.
	/// </summary>
	public void ShowSuddenDeath()
	{
		if (!FxSuddenDeath.activeSelf)
		{
			FxSuddenDeath.SetActive(true);
			SuddenDeathBoard.SetActive(true);
			TimeBoard.SetActive(false);
			if (SuddenDeathClip != null)
			{
				CSingleton<CAudioMgr>.Instance.PlaySound(SuddenDeathClip, string.Empty);
			}
		}
	}

	public void HideSuddenDeath()
	{
		FxSuddenDeath.SetActive(false);
	}

	/// <summary>
	/// Showing the goal switches cameras at once, while hiding waits 0.6 s; in cinema mode nothing
	/// changes.
	/// </summary>
	private IEnumerator jobSwitchGoalCamera(bool showGoal)
	{
		if (!IsCinemaMode)
		{
			if (!showGoal)
			{
				yield return new WaitForSeconds(0.6f);
			}
			GoalCamera.enabled = showGoal;
			MainCamera.enabled = !showGoal;
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// The round label shows only in survival mode. Each portrait's tween plays even when its
	/// character is not found; only the sprite and name are skipped.
	/// </summary>
	public void ShowRoundGirl()
	{
		RoundGirl.SetActive(true);
		TalsaVan.CExtension.SetChildActive(RoundGirl, "Label", CMonoSingleton<CPlayerSetting>.Instance.Mode == GameMode.SurvivalMode);
		updateRound();
		_roundPlayer[0] = RoundGirl.transform.FindChild("Player1").gameObject;
		_roundPlayer[1] = RoundGirl.transform.FindChild("Player2").gameObject;
		for (int i = 0; i < 2; i++)
		{
			_roundPlayer[i].GetComponent<UIPlayTween>().Play(true);
			CCharacter cCharacter = CPlayerSetting.FindCharacter(CMonoSingleton<CPlayerSetting>.Instance.SelectedCharacter[i]);
			if (cCharacter == null)
			{
				continue;
			}
			_roundPlayer[i].GetComponent<UISprite>().spriteName = "L1_" + cCharacter.code.ToLower() + "_hair";
			CExtension.SetChildLabel(_roundPlayer[i], "Name", Localization.Get(cCharacter.code.ToUpper()));
		}
	}

	public void HideRoundGril()
	{
		RoundGirl.SetActive(false);
	}

	public void ShowResult()
	{
		// Passes the current timeScale to the modal; OK loads RewardScene.
		CDialog cDialog = CSingleton<CDialogMgr>.Instance.AddModal(ResultPanel, Time.timeScale);
		cDialog.eventButtonOk += onClickResultOk;
	}

	private void onClickResultOk(CDialog dlg)
	{
		Application.LoadLevel("RewardScene");
	}

	/// <summary>
	/// Each handler forwards a press or release of button 1 to 3 to playerA or playerB.
	/// </summary>
	public void OnButtonA1Down()
	{
		playerA.On_Button1Down();
	}

	public void OnButtonA1Up()
	{
		playerA.On_Button1Up();
	}

	public void OnButtonA2Down()
	{
		playerA.On_Button2Down();
	}

	public void OnButtonA2Up()
	{
		playerA.On_Button2Up();
	}

	public void OnButtonA3Down()
	{
		playerA.On_Button3Down();
	}

	public void OnButtonA3Up()
	{
		playerA.On_Button3Up();
	}

	public void OnButtonB1Down()
	{
		playerB.On_Button1Down();
	}

	public void OnButtonB1Up()
	{
		playerB.On_Button1Up();
	}

	public void OnButtonB2Down()
	{
		playerB.On_Button2Down();
	}

	public void OnButtonB2Up()
	{
		playerB.On_Button2Up();
	}

	public void OnButtonB3Down()
	{
		playerB.On_Button3Down();
	}

	public void OnButtonB3Up()
	{
		playerB.On_Button3Up();
	}

	public void OnButtonPauseUp()
	{
		if (!_paused)
		{
			// Opens the option panel with a timeScale argument of 0 and relabels its buttons
			// Resume and Exit.
			CDialog cDialog = CSingleton<CDialogMgr>.Instance.AddModal(OptionPanel, 0f);
			if (cDialog != null)
			{
				cDialog.GetComponent<COptionPanel>().SetLabelKey("Resume", "Exit");
				cDialog.eventButtonOk += OnClickOptionResume;
				cDialog.eventButtonCancel += OnClickOptionExit;
			}
			_paused = true;
		}
	}

	/// <summary>
	/// Saves settings when the dialog is a COptionPanel, then returns to StartScene.
	/// </summary>
	private void OnClickOptionExit(CDialog dlg)
	{
		_paused = false;
		COptionPanel cOptionPanel = dlg as COptionPanel;
		if (cOptionPanel != null)
		{
			cOptionPanel.Save();
		}
		Application.LoadLevel("StartScene");
	}

	/// <summary>
	/// Reapplying the joystick makes changed handedness, button size or enabled buttons take effect
	/// at once.
	/// </summary>
	private void OnClickOptionResume(CDialog dlg)
	{
		_paused = false;
		COptionPanel cOptionPanel = dlg as COptionPanel;
		if (cOptionPanel != null)
		{
			cOptionPanel.Save();
		}
		setJoystick();
	}

	public void OnButtonPlayerAttacked()
	{
		playerA.OnAttacked();
	}

	public void OnButtonPlayerDash()
	{
		playerA.Dash();
	}

	public void OnButtonPlayerTackle()
	{
		playerA.Tackle();
	}

	/// <summary>
	/// Acts only when button tips are hidden. It relabels button 1 as SHOOT or FIRE and button 2 as
	/// DASH or TACKLE, and picks a tutorial key where later checks override earlier ones: jump over
	/// dash or tackle, over shoot or fire. The key is shown only when tutorialStage is above 0.
	/// </summary>
	public void OnBallOWnerChange(CSoccerTeam.SoccerColor color)
	{
		if (CMonoSingleton<CPlayerSetting>.Instance.UserData.HideButtonTip)
		{
			string txt = string.Empty;
			CFieldPlayer cFieldPlayer = CSceneSingleton<CSoccerPitch>.Instance._team[0].Players[1] as CFieldPlayer;
			for (int i = 0; i < 1; i++)
			{
				if (_buttonLabel[i, 0] != null)
				{
					if (color == CSoccerTeam.SoccerColor.A)
					{
						_buttonLabel[i, 0].text = "SHOOT";
						txt = "TeachShoot";
					}
					else
					{
						_buttonLabel[i, 0].text = "FIRE";
						if (tutorialStage == 1)
						{
							txt = "TeachMove";
						}
						else if (cFieldPlayer.CanFireBullet())
						{
							txt = "TeachFire";
						}
					}
				}
				// Button 2's label and the dash or tackle hints change only once TimeLeft is below
				// 2700.
				if (CSceneSingleton<CSoccerPitch>.Instance.TimeLeft < 2700f && _buttonLabel[i, 1] != null)
				{
					if (color != CSoccerTeam.SoccerColor.B)
					{
						_buttonLabel[i, 1].text = "DASH";
						if (cFieldPlayer.CanDash())
						{
							txt = "TeachDash";
						}
					}
					else
					{
						_buttonLabel[i, 1].text = "TACKLE";
						if (cFieldPlayer.CanTackle())
						{
							txt = "TeachTackle";
						}
					}
				}
			}
			if (_buttonLabel[0, 2] != null && color == CSoccerTeam.SoccerColor.A && cFieldPlayer.CanJump())
			{
				txt = "TeachJump";
			}
			if (tutorialStage == 0 && 2700f < CSceneSingleton<CSoccerPitch>.Instance.TimeLeft)
			{
				txt = "TeachMove";
			}
			if (0 < tutorialStage && !string.IsNullOrEmpty(txt))
			{
				ShowTutorial(txt);
			}
			if (color == CSoccerTeam.SoccerColor.B)
			{
				TackleLabels.SetActive(true);
				DashLabels.SetActive(false);
				isTackle = true;
			}
			else
			{
				TackleLabels.SetActive(false);
				DashLabels.SetActive(true);
				isTackle = false;
			}
		}
	}

	private void Rollback()
	{
		iTween.RotateTo(keeperA.gameObject, new Vector3(0f, 90f, 0f), _time);
	}

	private void endGameGoal()
	{
		LabelGameGoal.SetActive(false);
	}

	/// <summary>
	/// Stores the choice in UserData and resumes the time that HideKickOff froze.
	/// </summary>
	public void OnClickHideTip()
	{
		CMonoSingleton<CPlayerSetting>.Instance.UserData.HideButtonTip = true;
		Time.timeScale = 1f;
		TipObject.SetActive(false);
	}

	/// <summary>
	/// key is a localization key; the recorded time lets jobTutorial hide the box 5 s later.
	/// </summary>
	public void ShowTutorial(string key)
	{
		tutorialTime = Time.time;
		string message = Localization.Get(key);
		TutorialBox.SetActive(true);
		TutorialBox.SetChildLabel("Label", message);
	}

	public void HideTutorial()
	{
		TutorialBox.SetActive(false);
	}

	/// <summary>
	/// Outside sudden death and survival mode, the clock then hits zero within about a second and
	/// the normal game-over path runs.
	/// </summary>
	public void OnClickTimeButton()
	{
        CSceneSingleton<CSoccerPitch>.Instance.TimeLeft = 1f;
	}

	/// <summary>
	/// Deactivates the first two players of team 1.
	/// </summary>
	public void OnClickPlayerStop()
	{
		CSceneSingleton<CSoccerPitch>.Instance._team[1].Players[0].gameObject.SetActive(false);
		CSceneSingleton<CSoccerPitch>.Instance._team[1].Players[1].gameObject.SetActive(false);
	}
}
