/*
 * Tests three behaviours that need no match setup: the dispatcher's delayed telegram, the arcade
 * play-record lookup, and the arrive and interpose steering forces. Only the steering test builds
 * a match and steps it once.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The first commit's own logic that needs no match yet: the dispatcher, the play records and the
/// steering behaviours.
/// </summary>
public class FirstCommitTests : SceneTest
{
	[Fact]
	public void DelayedTelegramArrivesOnlyAfterItsDelay()
	{
		Host.Clear();
		Host.BeginScene();
		Host.EndScene();
		CTelegram received = null;
		CSceneSingleton<CDispatcher>.Instance.Dispatch(null, null, (int)STATE_EVENT_MSG_TYPE.EVENT_SCORE, 0.5f,
			t => { received = t; return true; }, "TeamA", null);

		// 0.4 s is short of the 0.5 s delay. The next 0.2 s brings the total to 0.6 s, past it.
		Host.Run(0.4f);
		Assert.Null(received);
		Host.Run(0.2f);
		Assert.NotNull(received);
		Assert.Equal("TeamA", received.ExtraInfo1);
	}

	[Fact]
	public void ArcadePlayIsFoundByLeagueAndStage()
	{
		CCharacterPlayInfo info = new CCharacterPlayInfo("kor");
		info.ArcadePlays.Add(new CPlayInfo { League = 1, Stage = 2, Star = 1 });
		info.ArcadePlays.Add(new CPlayInfo { League = 2, Stage = 2, Star = 3 });

		Assert.Equal(3, info.GetArcadePlay(2, 2).Star);
		// No record has league 2 and stage 1. Both fields must match, so the lookup gives null.
		Assert.Null(info.GetArcadePlay(2, 1));
	}

	[Fact]
	public void ArriveSlowsNearItsTargetAndInterposeAimsBetweenTwoPoints()
	{
		MatchScene.Build(new MatchOptions());
		Host.Step();
		CPlayerBase player = CSceneSingleton<CSoccerPitch>.Instance._team[0].Players[1];
		player.transform.position = Vector3.zero;

		player.StartArrive(new Vector3(10, 0, 0));
		Vector3 far = player.Steering.SumForces();
		Assert.True(far.x > 0 && Mathf.Abs(far.z) < 0.001f);
		// At distance 10 the arrive force is not yet slowed, so it has the full SpeedForce.
		Assert.Equal(player.SpeedForce, far.magnitude, 2);

		player.StartArrive(new Vector3(0.5f, 0, 0));
		Vector3 near = player.Steering.SumForces();
		Assert.True(near.x > 0 && near.magnitude < far.magnitude);

		player.Steering.TargetA = new Vector3(-4, 0, 2);
		player.Steering.TargetB = new Vector3(4, 0, 6);
		player.StartInterpose(0.25f, true);
		player.Steering.SumForces();
		// A weight of 0.25 puts the target a quarter of the way from A to B: (-4,0,2) + 0.25 *
		// (8,0,4) = (-2,0,3).
		Assert.True((player.Steering.Target - new Vector3(-2, 0, 3)).sqrMagnitude < 1e-6f);
	}
}
