using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// What the match tests share: the scene's pitch and ball, the field players and team states, running
/// until a condition holds, and building the match and running it to the kick-off.
/// </summary>
static class TestScene
{
	public static CSoccerPitch Pitch { get { return CSceneSingleton<CSoccerPitch>.Instance; } }
	public static CSoccerBall Ball { get { return CSceneSingleton<CSoccerBall>.Instance; } }

	public static CFieldPlayer Field(int team)
	{
		return (CFieldPlayer)Pitch._team[team].Players[1];
	}

	public static string TeamState(int team)
	{
		return Pitch._team[team].GetFSM().CurrentState.ToString();
	}

	/// <summary>
	/// Steps until the condition holds, at most the given seconds.
	/// </summary>
	public static void RunUntil(System.Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds / Host.FrameTime && !done(); i++)
		{
			Host.Step();
		}
		Assert.True(done());
	}

	/// <summary>
	/// Builds the match and runs it to the kick-off.
	/// </summary>
	public static void Start(MatchOptions options)
	{
		MatchScene.Build(options);
		RunUntil(() => Pitch.GameOn, 12f);
	}
}

/// <summary>
/// A test fails when a script threw: the engine stand-in, as Unity does, only logs a script's
/// exception to the error output and goes on.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly TextWriter _error = Console.Error;
	readonly StringWriter _log = new StringWriter();

	protected SceneTest()
	{
		Console.SetError(_log);
	}

	public void Dispose()
	{
		Console.SetError(_error);
		Assert.Equal("", _log.ToString());
	}
}
