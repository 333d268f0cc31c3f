using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The keeper: answering shots, catching and putting the ball back in play, tending goal, going
/// home and stopping when its side loses.
/// </summary>
public class KeeperTests : SceneTest
{
	[Fact]
	public void ShotAtTheGoalIsAnsweredAndCaught()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer shooter = Field(0);
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[1].Players[0];
		Pitch._team[1].Players[1].transform.position = new Vector3(15, 0, -12);
		shooter.transform.position = new Vector3(8, 0, 0);
		shooter.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Pitch.BallPlayer = shooter;

		shooter.ShootAuto(Vector3.right, 0f);
		HashSet<string> states = new HashSet<string>();
		bool held = false;
		Host.Run(1f, () => { states.Add(keeper.GetStateName()); held |= keeper.HasBall(); });

		Assert.True(states.Contains("CCatchBallMove") || states.Contains("CCatchBallJump"));
		Assert.True(held);
		Assert.Equal(0, Pitch._team[0].Score);
	}

	[Fact]
	public void ShotWideOfTheGoalIsNotAnswered()
	{
		Start(new MatchOptions());
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[1].Players[0];

		float sec;
		Vector3 pos;
		Assert.Equal(0, keeper.NeedCatchBall(new Vector3(8, 0.3f, 0), new Vector3(30, 3, 15), out sec, out pos));
	}

	[Fact]
	public void ShotPastThePostThatWouldScoreIsAnsweredWithinReach()
	{
		Start(new MatchOptions { HumanA = true, HumanB = true });
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[1].Players[0];
		float goalX = Pitch._team[1].HomeGoal.x;
		keeper.transform.position = new Vector3(goalX - 0.5f, 0, 4f);
		// The centre crosses the line 5.4 from the middle, wide of the post; the side of the ball
		// then touches the goal box behind the line.
		Vector3 from = new Vector3(goalX - 10f, 0.3f, 7.4f);
		Vector3 kick = new Vector3(25f, 0f, -5f);
		float sec;
		Vector3 pos;
		Assert.InRange(keeper.NeedCatchBall(from, kick, out sec, out pos), 1, 2);

		keeper.gameObject.SetActive(false);
		Pitch.BallPlayer = null;
		Ball.transform.position = from;
		Ball.Kick(kick);
		RunUntil(() => !Pitch.GameOn, 2f);
		Assert.Equal(1, CPlayerSetting.Instance.Statics[0, 0]);
	}

	[Fact]
	public void SpeedCapIsFullAgainOnceTheBallCaughtInADiveLeavesTheHands()
	{
		Start(new MatchOptions { HumanA = true, HumanB = true });
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[0].Players[0];
		Pitch.BallPlayer = keeper;
		keeper.SetIndividualState(CCatchBallJump.Instance);
		Host.Step();
		Assert.NotEqual("CCatchBallJump", keeper.GetStateName());
		Pitch.BallPlayer = null;
		Host.Step();

		// No force drives the keeper, so one step leaves the capped speed less the ground's friction.
		keeper.StopAll();
		keeper.rigidbody.velocity = new Vector3(0, 0, 10f);
		Host.Step();
		Assert.True(keeper.rigidbody.velocity.magnitude > keeper.GetMaxSpeed() * 0.9f);
	}

	[Fact]
	public void KeeperHoldingTheBallPassesToItsFieldPlayer()
	{
		Start(new MatchOptions { HumanA = true });
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[0].Players[0];
		CPlayerBase receiver = Pitch._team[0].Players[1];
		Pitch._team[1].Players[1].gameObject.SetActive(false);
		receiver.transform.position = new Vector3(-11, 0, 0);
		Pitch.BallPlayer = keeper;
		Assert.Equal("CPutBallBackInPlay", keeper.GetStateName());

		Vector3 pass = Vector3.zero;
		CPlayerBase next = null;
		Host.Run(5f, () =>
		{
			Rigidbody ball = Ball.rigidbody;
			if (pass == Vector3.zero && Pitch.BallPlayer == null) pass = ball.velocity;
			if (next == null && Pitch.BallPlayer != null && Pitch.BallPlayer != keeper) next = Pitch.BallPlayer;
		});

		Vector3 toReceiver = receiver.Pos() - keeper.Pos();
		Assert.True(Vector3.Angle(new Vector3(pass.x, 0, pass.z), new Vector3(toReceiver.x, 0, toReceiver.z)) < 10f);
		Assert.Same(receiver, next);
		Assert.NotEqual("CPutBallBackInPlay", keeper.GetStateName());
	}

	/// <summary>
	/// Human A takes the ball off to one side (z = 10) before team B's goal; returns team B's keeper.
	/// </summary>
	static CGoalKeeper KeeperBWithTheBallToOneSide()
	{
		Start(new MatchOptions { HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		a.transform.position = new Vector3(20, 0, 10);
		a.transform.rotation = Quaternion.LookRotation(Vector3.right);
		Pitch.BallPlayer = a;
		return (CGoalKeeper)Pitch._team[1].Players[0];
	}

	[Fact]
	public void TendingKeeperMovesTowardTheBallsSide()
	{
		CGoalKeeper keeper = KeeperBWithTheBallToOneSide();
		Assert.Equal("CTendGoal", keeper.GetStateName());
		Host.Run(0.5f);

		Assert.True(keeper.Pos().z > 0.7f, "keeper at z " + keeper.Pos().z);
	}

	[Fact]
	public void LosingKeeperStopsAtOnce()
	{
		CGoalKeeper keeper = KeeperBWithTheBallToOneSide();
		// Time runs out with team B behind while its keeper is on the move.
		Host.Run(0.05f);
		Pitch._team[0].Score = 1;
		Pitch.TimeLeft = 0.05f;
		RunUntil(() => keeper.GetStateName() == "CKeeperLose", 0.5f);
		Vector3 at = keeper.Pos();
		Host.Run(0.3f);

		Assert.True((keeper.Pos() - at).sqrMagnitude < 1e-4f);
	}

	[Fact]
	public void KeeperOfTheSideWithTheBallGoesHomeThenTendsGoal()
	{
		Start(new MatchOptions { HumanA = true, HumanB = true });
		CGoalKeeper keeper = (CGoalKeeper)Pitch._team[1].Players[0];
		keeper.transform.position += new Vector3(-3, 0, 2);
		Pitch.BallPlayer = Field(1);
		Assert.Equal("CBackHome", keeper.GetStateName());

		RunUntil(() => keeper.GetStateName() == "CTendGoal", 2f);
	}
}
