using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The match as the start builds it: played to the result dialog, goals and the next kick-off, the
/// end of time, the possession rule the play rests on, and the start's own loop and input.
/// </summary>
public class MatchTests : SceneTest
{
	[Fact]
	public void MatchIsPlayedToTheResultDialogAndOkLoadsTheRewardScene()
	{
		Start(new MatchOptions { MatchTime = 3f, Seed = 1 });
		GameObject result = Pitch.GameUI.ResultPanel;
		// 0-0 at time over goes to sudden death, which ends with its goal.
		RunUntil(() => result.activeInHierarchy, 120f);

		Assert.Equal("00:00", Pitch.GameUI.TimeLabel.text);
		Assert.Equal("CGameOver", TeamState(0));
		Assert.Equal("CGameOver", TeamState(1));
		Assert.Null(Host.LoadedLevel);
		result.GetComponent<CDialog>().OnClickOk();
		Assert.Equal("RewardScene", Host.LoadedLevel);
	}

	[Fact]
	public void GoalRaisesTheScorersLabelAndTheConcedingTeamKicksOffNext()
	{
		Start(new MatchOptions { MatchTime = 60f, Seed = 1 });
		Pitch.BallPlayer = null;
		// Just before team B's goal line, off the keeper, rolling into the net.
		Ball.transform.position = new Vector3(CSoccerPitch.FieldWidth * 0.5f - 0.6f, 0.5f, 3f);
		Ball.rigidbody.velocity = new Vector3(15f, 0f, 0f);
		RunUntil(() => !Pitch.GameOn, 0.5f);
		Host.Step();

		Assert.Equal(1, CSingleton<CPlayerSetting>.Instance.Statics[0, 0]);
		Assert.Equal(0, CSingleton<CPlayerSetting>.Instance.Statics[1, 0]);
		Assert.Equal("1", Pitch.GameUI.Score[0].text);
		Assert.Equal("0", Pitch.GameUI.Score[1].text);
		Assert.Equal(CSoccerTeam.SoccerColor.B, Pitch.NextAttackTeam);

		RunUntil(() => Pitch.GameOn, 20f);
		Assert.True((Ball.Pos() - Field(1).Pos()).sqrMagnitude < 2f);
		RunUntil(() => Pitch.BallPlayer != null, 2f);
		Assert.Same(Field(1), Pitch.BallPlayer);
	}

	[Fact]
	public void KickOffSoundPlaysOnTheSourceOfItsKey()
	{
		MatchScene.Build(new MatchOptions());
		RunUntil(() => Pitch.GameUI.FxKickOff.activeSelf, 12f);

		AudioSource source = CSingleton<CAudioMgr>.Instance.GetComponent<AudioSource>();
		Assert.Same(Pitch.GameUI.KickOffSound, source.clip);
		Assert.True(source.isPlaying);
		Assert.False(source.loop);
	}

	[Fact]
	public void TimeOverWithUnequalScoresEndsInWinForTheSideAhead()
	{
		Start(new MatchOptions { MatchTime = 60f, Seed = 1 });
		Pitch._team[1].Score = 2;
		Pitch._team[0].Score = 1;
		Pitch.TimeLeft = 0.05f;
		Host.Run(0.5f);

		Assert.True(Pitch.GameUI.FxTimeOver.activeSelf);
		Assert.Equal("CGameLose", TeamState(0));
		Assert.Equal("CGameWin", TeamState(1));
	}

	[Fact]
	public void OnlyATacklingOpponentTakesTheHeldBall()
	{
		Start(new MatchOptions { MatchTime = 60f, Seed = 1 });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		Pitch.BallPlayer = a;
		// No MP, so the computer does not tackle on its own.
		b.MP = 0f;
		b.transform.position = Ball.Pos() + a.transform.forward * 0.3f;
		bool kept = true;
		Host.Run(0.2f, () => kept &= Pitch.BallPlayer == a);
		Assert.True(b.CanHaveBall());
		Assert.True(kept);
		Assert.Equal("CAttacking", TeamState(0));

		b.transform.position = Ball.Pos();
		Assert.True(b.Tackle());
		Host.Step();
		Assert.Same(b, Pitch.BallPlayer);
		// OnHaveBallChange reached both: the old owner's ball time is cleared, the new one's set.
		Assert.Equal(0f, a.BallTime);
		Assert.True(b.BallTime > 0f);
		Assert.Equal("CDefending", TeamState(0));
		Assert.Equal("CAttacking", TeamState(1));
	}

	[Fact]
	public void TwoTacklesDoNotTradeTheBallEveryStep()
	{
		Start(new MatchOptions { MatchTime = 60f, Seed = 1 });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		Pitch.BallPlayer = null;
		b.transform.position = Ball.Pos();
		Assert.True(b.Tackle());
		RunUntil(() => Pitch.BallPlayer == b, 0.2f);

		a.transform.position = Ball.Pos();
		Assert.True(a.Tackle());
		int changes = 0;
		CPlayerBase owner = b;
		Host.Run(0.3f, () => { if (Pitch.BallPlayer != owner) { changes++; owner = Pitch.BallPlayer; } });
		Assert.True(changes <= 1, changes + " changes of owner");
	}

	[Fact]
	public void KickOffBannerStandsStillUnderThePauseDialog()
	{
		Assert.Equal(0, RunStart("9", "5.5 call OnButtonPauseUp"));
		Assert.True(Pitch.GameUI.FxKickOff.activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void OkPressesTheDialogOpenedLast()
	{
		Assert.Equal(0, RunStart("7.5", "6.0 call ShowResult", "6.5 call OnButtonPauseUp", "7.0 ok"));
		Assert.Null(Host.LoadedLevel);
		Assert.True(Pitch.GameUI.ResultPanel.activeSelf);
		Assert.False(Pitch.GameUI.OptionPanel.activeSelf);
	}

	[Fact]
	public void StartRefusesAnUnknownNationOrInputLineBeforeBuildingTheScene()
	{
		StringWriter error = new StringWriter();
		Console.SetError(error);
		Assert.Equal(2, Program.Main(new[] { "--b", "Kor" }));
		Assert.Equal(2, RunStart("1", "5 call OnButtonPause"));
		Assert.StartsWith("unknown nation: Kor" + Environment.NewLine + "usage:", error.ToString());
		Assert.Contains("unknown input line: 5 call OnButtonPause", error.ToString());
	}

	/// <summary>
	/// Runs the start on a 30 s match for the given seconds with these input lines; its printout is dropped.
	/// </summary>
	static int RunStart(string seconds, params string[] lines)
	{
		string input = Path.GetTempFileName();
		File.WriteAllLines(input, lines);
		Console.SetOut(TextWriter.Null);
		int code = Program.Main(new[] { "--time", "30", "--seconds", seconds, "--input", input });
		File.Delete(input);
		return code;
	}
}
