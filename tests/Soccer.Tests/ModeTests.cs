/*
 * Builds the match scene through the shared helpers, steps it frame by frame on the host and
 * checks the modes and the interface by team state names, UI objects, labels and Time.timeScale.
 * Tests push the play along by writing into it directly: clearing the clock, setting the next
 * attacking team, pinning MP or rolling the ball into a goal with the Goal helper, which survival
 * rounds and match ends depend on. The button helpers read only the right-handed joystick. Each
 * test derives from SceneTest, so a script exception logged during the run fails it on dispose.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The modes and the interface as the start runs them: sudden death, survival, the arcade tutorial,
/// the dialogs and pause, the button tip, and the gauges, cameras and test handlers.
/// </summary>
public class ModeTests : SceneTest
{
	/// <summary>
	/// The settings singleton the tests both read and write, such as MPIncreaseType and
	/// SurvivalNations.
	/// </summary>
	static CPlayerSetting Setting { get { return CSingleton<CPlayerSetting>.Instance; } }
	static CGameUI UI { get { return Pitch.GameUI; } }

	/// <summary>
	/// Rolls the free ball over the goal line of the team that concedes and waits for the goal.
	/// </summary>
	static void Goal(int conceding)
	{
		// Team B's goal is at positive x, so conceding 1 places the ball at FieldWidth * 0.5 - 0.6
		// rolling at +15 along x, and conceding 0 mirrors both to negative x.
		float side = conceding == 1 ? 1f : -1f;
		// With no owner the ball rolls freely instead of being held at a player's feet.
		Pitch.BallPlayer = null;
		Ball.transform.position = new Vector3(side * (CSoccerPitch.FieldWidth * 0.5f - 0.6f), 0.5f, 3f);
		Ball.rigidbody.velocity = new Vector3(side * 15f, 0f, 0f);
		// At 15 units a second the ball covers 7.5 units in the half second, far past the 0.6 to
		// the line; RunUntil asserts, so a missed goal fails the caller.
		RunUntil(() => !Pitch.GameOn, 0.5f);
		// One step more is taken before callers read scores, ball counts or labels.
		Host.Step();
	}

	/// <summary>
	/// Label under Button1, Button2 or Button3 of the first joystick, which is the one shown when
	/// left-handed is off.
	/// </summary>
	static UILabel ButtonLabel(int button)
	{
		return UI.Joystick[0].FindChild("Player1/Button" + button + "/Label").GetComponent<UILabel>();
	}

	/// <summary>
	/// The button's own sprite; its fill amount and anchors are what the tests read.
	/// </summary>
	static UISprite ButtonSprite(int button)
	{
		return UI.Joystick[0].FindChild("Player1/Button" + button).GetComponent<UISprite>();
	}

	[Fact]
	public void DrawGoesToSuddenDeathWhereTeamAKicksOffAndTheNextGoalEndsTheMatch()
	{
		// A one-second match ends before anyone scores, so the draw leads into sudden death.
		Start(new MatchOptions { MatchTime = 1f, Seed = 1 });
		RunUntil(() => Setting.IsSuddenDeath, 5f);
		Assert.Equal(0, Pitch._team[0].Score + Pitch._team[1].Score);
		// Set to B so the ball placement below shows that it does not follow NextAttackTeam.
		Pitch.NextAttackTeam = CSoccerTeam.SoccerColor.B;

		RunUntil(() => UI.FxSuddenDeath.activeSelf, 5f);
		Assert.Equal("CPrepareForKickOff", TeamState(0));
		// The sudden death banner appears only after team A has waited at least SuddenDeathTime in
		// CPrepareForKickOff.
		Assert.True(Pitch._team[0].GetFSM().StateElapsed >= CSingleton<CSoccerParam>.Instance.SuddenDeathTime);
		Assert.True(UI.SuddenDeathBoard.activeSelf);
		Assert.False(UI.TimeBoard.activeSelf);

		// Team B is next to attack, yet the ball is placed before team A's field player.
		RunUntil(() => Pitch.GameOn, 10f);
		Assert.True((Ball.Pos() - Field(0).Pos()).sqrMagnitude < 2f);

		// Team B concedes, so team A's first goal in sudden death ends the match at 1-0.
		Goal(1);
		RunUntil(() => UI.ResultPanel.activeInHierarchy, 15f);
		Assert.Equal("1", UI.Score[0].text);
		Assert.Equal("0", UI.Score[1].text);
		Assert.Equal("CPlayerWin", Field(0).GetStateName());
		Assert.Equal("CPlayerLose", Field(1).GetStateName());
		Assert.Equal("CGameOver", TeamState(0));
		Assert.Equal("CGameOver", TeamState(1));
	}

	[Fact]
	public void SuddenDeathKickOffGoesToTeamBsFieldPlayerWhileTeamAsIsAway()
	{
		Start(new MatchOptions { MatchTime = 1f, Seed = 1 });
		RunUntil(() => Setting.IsSuddenDeath, 5f);
		Pitch.NextAttackTeam = CSoccerTeam.SoccerColor.B;
		// With team A's field player inactive, the kick-off ball must go to team B's field player
		// instead.
		Field(0).gameObject.SetActive(false);

		RunUntil(() => Pitch.GameOn, 15f);
		Assert.True((Ball.Pos() - Field(1).Pos()).sqrMagnitude < 2f);
	}

	[Fact]
	public void SurvivalBringsTheNextNationPerGoalSpendsBallsGivesTheRoundFiveBonusAndEnds()
	{
		Start(new MatchOptions { Mode = GameMode.SurvivalMode, Seed = 1 });
		Host.Run(1f);
		// Survival starts with 60 seconds and shows the survival board in place of the time board.
		Assert.Equal(60f, Pitch.TimeLeft);
		Assert.False(UI.TimeBoard.activeSelf);
		Assert.Equal("Round 1", UI.SurvivalBoard.transform.FindChild("Label").GetComponent<UILabel>().text);
		Assert.Equal(Setting.SurvivalNations[0], Field(1).Nation);

		Goal(0);
		// Conceding costs a ball and leaves 2 after the first concession.
		Assert.Equal(2, Pitch.SurvivalBall);
		RunUntil(() => Pitch.GameOn, 15f);
		Assert.Equal("2", UI.SurvivalBall.GetComponent<UILabel>().text);

		for (int round = 2; round <= 5; round++)
		{
			// Each goal by team A beats the current nation and brings round 2, then 3, 4 and 5.
			Goal(1);
			RunUntil(() => UI.RoundGirl.activeSelf, 10f);
			string text = "Round " + round;
			Assert.Equal(text, UI.RoundGirl.transform.FindChild("Label").GetComponent<UILabel>().text);
			Assert.Equal(text, UI.SurvivalBoard.transform.FindChild("Label").GetComponent<UILabel>().text);
			string nation = Setting.SurvivalNations[round - 1];
			Assert.Equal(nation, Field(1).Nation);
			Assert.Equal(nation.ToUpper(), UI.Nation[1].text);
			int stat = Setting.SurvivalStat[round - 1];
			// Stun recovery falls linearly with the nation's stat: stat 1 gives 1.4 and stat 10
			// gives 1.4 - 0.5 = 0.9.
			Assert.Equal(1.4f - 0.5f * (stat - 1) / 9f, Field(1).StunRecovery, 4);
			// Only round five shows the bonus ball label.
			Assert.Equal(round == 5, UI.RoundGirl.transform.FindChild("BonusBallLabel").gameObject.activeSelf);
			RunUntil(() => Pitch.GameOn, 10f);
		}
		// No goal was conceded in the loop, so the count rises from 2 to 3 through the round-five
		// bonus.
		Assert.Equal(3, Pitch.SurvivalBall);

		// Five nations in all, so beating the fifth wins the run.
		Setting.SurvivalNations.RemoveRange(5, Setting.SurvivalNations.Count - 5);
		// With the list cut to five nations, this goal beats the last of them.
		Goal(1);
		Assert.Equal(CSoccerTeam.SoccerColor.A, Pitch.GetSurvivalResult());
		RunUntil(() => UI.ResultPanel.activeInHierarchy, 15f);
		Assert.Equal("CGameOver", TeamState(0));
		Assert.Equal("CPlayerWin", Field(0).GetStateName());
	}

	[Fact]
	public void TutorialTipsFollowTheOwnerHideAfterFiveSecondsAndTeamAsGoalEndsTheMatch()
	{
		// Built without Start so the first tip can be checked before the kick-off.
		MatchScene.Build(new MatchOptions { League = 1, Stage = 1, HumanA = true, Seed = 1 });
		Host.Step();
		UILabel tip = UI.TutorialBox.transform.FindChild("Label").GetComponent<UILabel>();
		Assert.True(UI.TutorialBox.activeSelf);
		Assert.Equal(Localization.Get("TeachMove"), tip.text);
		// The tip is still visible at 4.8 seconds and must be gone by 6 seconds.
		Host.Run(4.8f);
		Assert.True(UI.TutorialBox.activeSelf);
		RunUntil(() => !UI.TutorialBox.activeSelf, 1.2f);

		RunUntil(() => Pitch.GameOn, 12f);
		// Deactivates team B's field player and its other player, the first in its list.
		UI.OnClickPlayerStop();
		// Type 1 pins MP empty, so whether the tackle tip or the move tip shows depends on
		// CanTackle.
		Setting.MPIncreaseType[0] = 1;
		Host.Step();
		Pitch.BallPlayer = Field(0);
		Assert.Equal(Localization.Get("TeachShoot"), tip.text);
		Pitch.BallPlayer = Field(1);
		Assert.Equal(Localization.Get(Field(0).CanTackle() ? "TeachTackle" : "TeachMove"), tip.text);
		// In stage 1 every change of owner shows a tip; the box hides five seconds after the last.
		float last = Time.time;
		CPlayerBase owner = Pitch.BallPlayer;
		// At most 8 seconds of frames, stopping as soon as the box hides, while the last owner
		// change is recorded.
		for (int i = 0; i < 8f / Host.FrameTime && UI.TutorialBox.activeSelf; i++)
		{
			Host.Step();
			if (Pitch.BallPlayer != owner)
			{
				owner = Pitch.BallPlayer;
				last = Time.time;
			}
		}
		Assert.False(UI.TutorialBox.activeSelf);
		// The box must hide between 5 and 6.1 seconds after the last change of owner.
		Assert.InRange(Time.time - last, 5f, 6.1f);

		Goal(1);
		RunUntil(() => Pitch.TimeLeft <= 1f, 5f);
		// The first frame at or below one second must read exactly 1.
		Assert.Equal(1f, Pitch.TimeLeft);
		RunUntil(() => UI.ResultPanel.activeInHierarchy, 25f);
		Assert.Equal("1", UI.Score[0].text);
		Assert.Equal("CPlayerWin", Field(0).GetStateName());
	}

	[Fact]
	public void ModalDialogsAndThePauseDialogResumeAndExit()
	{
		Start(new MatchOptions { HumanA = true, Seed = 1 });

		// Opening a modal with 0.5 sets the time scale to 0.5 until the dialog closes.
		CDialog result = CSingleton<CDialogMgr>.Instance.AddModal(UI.ResultPanel, 0.5f);
		int ok = 0, cancel = 0;
		result.eventButtonOk += d => ok++;
		Assert.True(UI.ResultPanel.activeSelf);
		Assert.Equal(0.5f, Time.timeScale);
		result.OnClickOk();
		Assert.Equal(1, ok);
		Assert.False(UI.ResultPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		result = CSingleton<CDialogMgr>.Instance.AddModal(UI.ResultPanel, 1f);
		result.eventButtonCancel += d => cancel++;
		result.OnClickCancel();
		Assert.Equal(1, cancel);
		// Cancel does not raise the OK event, which was subscribed only on the first dialog.
		Assert.Equal(1, ok);

		// Escape opens the option dialog and stops the match.
		Input.SetKey(KeyCode.Escape, true);
		// Key down and key up on separate steps; the option dialog must be open after the release.
		Host.Step();
		Input.SetKey(KeyCode.Escape, false);
		Host.Step();
		COptionPanel option = UI.OptionPanel.GetComponent<COptionPanel>();
		Assert.True(UI.OptionPanel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Resume", option.transform.FindChild("ButtonOk/Label").GetComponent<UILabel>().text);
		Assert.Equal("Exit", option.transform.FindChild("ButtonCancel/Label").GetComponent<UILabel>().text);
		float timeLeft = Pitch.TimeLeft;
		// With the time scale at 0 the clock holds still over a second of steps.
		Host.Run(1f);
		Assert.Equal(timeLeft, Pitch.TimeLeft);

		// Resume saves the button size and rebuilds the controls with it.
		option.transform.FindChild("ButtonSize").GetComponent<UISlider>().value = 0.3f;
		option.OnClickOk();
		Assert.Equal(0.3f, Setting.UserData.ButtonSize);
		// A button size of 0.3 yields a move zone radius of 40.
		Assert.Equal(40f, UI.Joystick[0].FindChild("Player1/MoveTurn").GetComponent<EasyJoystick>().ZoneRadius, 3);
		Assert.Equal(1f, Time.timeScale);
		Host.Run(1f);
		Assert.True(Pitch.TimeLeft < timeLeft);
		Assert.Null(Host.LoadedLevel);

		UI.OnButtonPauseUp();
		// Reopening the dialog shows the saved size again.
		Assert.Equal(0.3f, option.transform.FindChild("ButtonSize").GetComponent<UISlider>().value, 3);
		option.transform.FindChild("ButtonSize").GetComponent<UISlider>().value = 0.6f;
		// Exit also saves the slider's size before loading the start scene.
		option.OnClickCancel();
		Assert.Equal(0.6f, Setting.UserData.ButtonSize);
		Assert.Equal("StartScene", Host.LoadedLevel);
	}

	[Fact]
	public void GoalEffectShowsTheGoalLabelUntilItHasPlayed()
	{
		Start(new MatchOptions { Seed = 1 });
		Goal(1);
		RunUntil(() => UI.LabelGameGoal.activeSelf, 3f);
		float shown = Time.time;
		RunUntil(() => !UI.LabelGameGoal.activeSelf, 5f);
		// The goal label stays up for the first goal effect's duration, to one decimal.
		Assert.Equal(UI.FxGameGoal[0].duration, Time.time - shown, 1);
	}

	[Fact]
	public void FirstButtonIsAnchoredByTheButtonSizeAtTheRightEdge()
	{
		MatchScene.Build(new MatchOptions { HumanA = true });
		UIWidget.AnchorPoint[] anchors = { ButtonSprite(1).leftAnchor, ButtonSprite(1).bottomAnchor, ButtonSprite(1).rightAnchor, ButtonSprite(1).topAnchor };
		// At the default size the first button spans -200 to -10 horizontally and 10 to 200
		// vertically, a 190 by 190 square inset 10 from the right and bottom edges.
		Assert.Equal(new[] { -200, 10, -10, 200 }, anchors.Select(a => a.absolute));
	}

	[Fact]
	public void PauseOptionsSwitchToTheLeftHandedJoystickAndHideAButton()
	{
		Start(new MatchOptions { HumanA = true, Seed = 1 });
		UI.OnButtonPauseUp();
		Transform option = UI.OptionPanel.transform;
		Assert.True(option.FindChild("Button3").GetComponent<UIToggle>().value);
		option.FindChild("LeftHanded").GetComponent<UIToggle>().value = true;
		option.FindChild("Button3").GetComponent<UIToggle>().value = false;
		// Confirming swaps the active joystick to the left-handed one and hides Button3 there.
		option.GetComponent<COptionPanel>().OnClickOk();

		Assert.False(UI.Joystick[0].gameObject.activeSelf);
		Assert.True(UI.Joystick[1].gameObject.activeSelf);
		Assert.True(UI.Joystick[1].FindChild("Player1/Button2").gameObject.activeSelf);
		Assert.False(UI.Joystick[1].FindChild("Player1/Button3").gameObject.activeSelf);
		UI.OnButtonPauseUp();
		Assert.True(option.FindChild("LeftHanded").GetComponent<UIToggle>().value);

		// Enabled again, the button shows again.
		option.FindChild("Button3").GetComponent<UIToggle>().value = true;
		option.GetComponent<COptionPanel>().OnClickOk();
		Assert.True(UI.Joystick[1].FindChild("Player1/Button3").gameObject.activeSelf);
	}

	[Fact]
	public void ButtonTipStopsTimeUntilDismissedThenLabelsFollowTheBall()
	{
		MatchScene.Build(new MatchOptions { HumanA = true, HideButtonTip = false, Seed = 1 });
		RunUntil(() => UI.FxKickOff.activeSelf, 10f);
		// Called directly so the tip shows at once instead of waiting for the banner to end.
		UI.HideKickOff();
		Assert.True(UI.TipObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// Three seconds at time scale 0 leave the team in CKickOff with the labels still blank.
		Host.Run(3f);
		Assert.Equal("CKickOff", TeamState(0));
		Assert.False(Pitch.GameOn);
		Assert.Equal("", ButtonLabel(1).text);

		UI.OnClickHideTip();
		Assert.False(UI.TipObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		RunUntil(() => Pitch.GameOn, 3f);
		Pitch.BallPlayer = Field(0);
		// With its own side holding the ball the buttons read SHOOT and DASH; with the opponent
		// holding it they read FIRE and TACKLE.
		Assert.Equal("SHOOT", ButtonLabel(1).text);
		Assert.Equal("DASH", ButtonLabel(2).text);
		Pitch.BallPlayer = Field(1);
		Assert.Equal("FIRE", ButtonLabel(1).text);
		Assert.Equal("TACKLE", ButtonLabel(2).text);
	}

	[Fact]
	public void GaugesCamerasScoreAndTestHandlers()
	{
		Start(new MatchOptions { HumanA = true, Seed = 1 });
		CFieldPlayer a = Field(0);
		UI.OnClickPlayerStop();
		Assert.False(Field(1).gameObject.activeSelf);
		Assert.False(Pitch._team[1].Players[0].gameObject.activeSelf);

		// MP pinned empty, then full: the gauges and button fills follow within 0.1 s.
		Setting.MPIncreaseType[0] = 1;
		Host.Run(0.2f);
		// Empty MP leaves no tackle, fire or jump gauge segment lit and the third button's fill at
		// zero.
		Assert.Equal(0, UI.TackleGuage.Concat(UI.FireGuage).Concat(UI.JumpGuage).Count(g => g.activeSelf));
		Assert.Equal(0f, ButtonSprite(3).fillAmount);
		Setting.MPIncreaseType[0] = 2;
		Host.Run(0.2f);
		// Full MP lights all 24 gauge segments across the three lists and starts a tween on the
		// filled button.
		Assert.Equal(24, UI.TackleGuage.Concat(UI.FireGuage).Concat(UI.JumpGuage).Count(g => g.activeSelf));
		Assert.True(UI.ActiveFire.activeSelf && UI.ActiveJump.activeSelf);
		Assert.Equal(1f, ButtonSprite(3).fillAmount);
		Assert.NotNull(ButtonSprite(3).GetComponent<iTween>());

		float mp = a.MP;
		UI.OnButtonPlayerDash();
		// A dash spends exactly DashMP.
		Assert.Equal(mp - a.DashMP, a.MP, 3);
		Assert.True(a.transform.FindChild("fx_player_dash_trail").gameObject.activeSelf);
		UI.OnButtonPlayerTackle();
		Assert.True(a.IsTackle());
		Assert.True(a.FxTackleTrace.activeSelf);
		// Counts the attacked effects active in the scene, so one more appears per call.
		System.Func<int> attacked = () => Object.FindObjectsOfType(typeof(CParticleObject)).Count(o => o.name.StartsWith("fx_player_attacked") && ((CParticleObject)o).gameObject.activeInHierarchy);
		int shown = attacked();
		UI.OnButtonPlayerAttacked();
		Assert.Equal(shown + 1, attacked());
		Host.Run(2f);

		// A goal: the score label punches, the goal camera looks at the scorer, then gives back.
		Goal(1);
		Assert.Equal("1", UI.Score[0].text);
		Assert.NotNull(UI.Score[0].GetComponent<iTween>());
		RunUntil(() => CGameUI.GoalCamera.enabled, 3f);
		System.Func<Camera, float> offA = c => Vector3.Angle(c.transform.forward, a.Pos() - c.transform.position);
		Host.Step();
		// After one step the goal camera points within a degree of the scorer while the main
		// camera is off.
		Assert.True(offA(CGameUI.GoalCamera) < 1f);
		Assert.False(CGameUI.MainCamera.enabled);
		Assert.Same(a.transform, CGameUI.GoalCamera.GetComponent<CGoalCamera>().target);
		RunUntil(() => !CGameUI.GoalCamera.enabled, 12f);
		Assert.True(CGameUI.MainCamera.enabled);

		// A human jump shot switches the jump camera, looking at the jumper, on for a moment.
		RunUntil(() => Pitch.GameOn, 10f);
		Host.Step();
		Pitch.BallPlayer = a;
		// The third button starts the jump; the shot on the first button is taken in the air and
		// turns the jump camera on.
		UI.OnButtonA3Down();
		UI.OnButtonA3Up();
		RunUntil(() => a.IsJumping(), 1f);
		UI.OnButtonA1Down();
		UI.OnButtonA1Up();
		Assert.True(CGameUI.JumpCamera.enabled);
		Host.Step();
		Assert.True(offA(CGameUI.JumpCamera) < 1f);
		Host.Run(1.1f);
		// The jump camera is off again 1.1 seconds later.
		Assert.False(CGameUI.JumpCamera.enabled);

		UI.OnClickTimeButton();
		// The time test handler cuts the clock to one second.
		Assert.Equal(1f, Pitch.TimeLeft);
	}

	[Fact]
	public void SurvivalEndsInLossOnceTheBallsAreUsedUp()
	{
		Start(new MatchOptions { Mode = GameMode.SurvivalMode, Seed = 1 });
		// With one ball left, a single concession ends the run in a loss.
		Pitch.SurvivalBall = 1;
		Goal(0);
		RunUntil(() => UI.ResultPanel.activeInHierarchy, 10f);

		Assert.Equal("CGameOver", TeamState(0));
		Assert.Equal("CPlayerLose", Field(0).GetStateName());
	}
}
