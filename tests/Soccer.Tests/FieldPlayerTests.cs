using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The field player's states: the computer's dribble and shot, the human's input and the hand-back
/// from CAttack after a volley.
/// </summary>
public class FieldPlayerTests : SceneTest
{
	/// <summary>
	/// Lays the ball before the player and runs until the pitch has given it to the player.
	/// </summary>
	static void GiveBall(CFieldPlayer player)
	{
		Pitch.BallPlayer = null;
		Ball.rigidbody.velocity = Vector3.zero;
		Ball.transform.position = player.Pos() + player.transform.forward;
		for (int i = 0; i < 50 && Pitch.BallPlayer != player; i++)
		{
			Host.Step();
		}
		Assert.Same(player, Pitch.BallPlayer);
	}

	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
	}

	[Fact]
	public void ComputerDribblesTowardTheGoalAndShoots()
	{
		Start(new MatchOptions { HumanA = false });
		CFieldPlayer b = Field(1);
		Field(0).transform.position = new Vector3(20, 0, 12);
		b.transform.position = new Vector3(14, 0, 0);
		b.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		GiveBall(b);
		Assert.Equal("CDribble", b.GetStateName());

		// From x = 14 team A's goal (x = -24) is out of shooting range, so the player dribbles first.
		float shotX = float.NaN;
		Host.Run(6f, () => {
			if (float.IsNaN(shotX) && Pitch.BallPlayer == null && Ball.rigidbody.velocity.x < -5f)
				shotX = b.Pos().x;
		});
		Assert.True(shotX < 12f, "shot from " + shotX);
	}

	[Fact]
	public void HumanMovesWithTheAxisAndComesToRestOnceItIsReleased()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		float x = a.Pos().x;
		Input.SetAxis("Horizontal", 1f);
		Host.Run(1f);

		Assert.Equal("CHumanControl", a.GetStateName());
		Assert.True(a.Pos().x > x + 2f);

		Input.SetAxis("Horizontal", 0f);
		Host.Run(1.5f);
		x = a.Pos().x;
		Host.Run(0.5f);
		Assert.Equal(x, a.Pos().x, 2);
	}

	[Fact]
	public void HumanShootsOnReleasingZ()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		Field(1).gameObject.SetActive(false);
		GiveBall(a);
		Input.SetKey(KeyCode.Z, true);
		Host.Run(0.5f);
		Input.SetKey(KeyCode.Z, false);
		Host.Run(0.5f);

		Assert.Null(Pitch.BallPlayer);
		Assert.True(Vector3.Dot(Ball.rigidbody.velocity, a.transform.forward) > 5f);
	}

	[Fact]
	public void HumanFiresOnReleasingZWithoutTheBall()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		GiveBall(Field(1));
		a.MP = 100f;
		Input.SetKey(KeyCode.Z, true);
		Host.Run(0.3f);
		Input.SetKey(KeyCode.Z, false);
		bool fired = false;
		Host.Run(0.5f, () => fired |= a.IsFiring());

		Assert.True(fired);
		Assert.True(a.MP < 100f);
	}

	[Fact]
	public void HumanTacklesWithXWhenTheOpponentHasTheBall()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		GiveBall(Field(1));
		Press(KeyCode.X);

		Assert.True(a.IsTackle());
	}

	[Fact]
	public void HumanDashesWithXOtherwise()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		Field(1).gameObject.SetActive(false);
		a.MP = 100f;
		Press(KeyCode.X);

		Assert.False(a.IsTackle());
		Assert.True(a.MP < 100f - a.DashMP + 5f);
	}

	[Fact]
	public void HumanJumpsWithC()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		a.MP = 100f;
		Press(KeyCode.C);
		float top = 0f;
		Host.Run(1f, () => top = Mathf.Max(top, a.Pos().y));

		Assert.True(top > 0.3f);
	}

	[Fact]
	public void ComputerFiresOnlyAtAnOpponentWithinItsWeaponsReach()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		b.transform.position = new Vector3(20, 0, 10);
		GiveBall(a);
		b.transform.position = a.Pos() + new Vector3(Mathf.Sqrt(b.WeaponRangeSqrt) + 4f, 0, 0);
		b.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		b.MP = 100f;
		bool fired = false;
		Host.Run(0.3f, () => fired |= b.IsFiring());
		Assert.Equal("CProtectGoal", b.GetStateName());
		Assert.False(fired);

		// Within reach, but out of tackle reach of the ball.
		b.transform.position = a.Pos() + new Vector3(9f, 0, 0);
		b.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		Host.Run(0.3f, () => fired |= b.IsFiring());
		Assert.True(fired);
	}

	[Fact]
	public void AttackHandsBackToProtectGoalWhenTheVolleyEnds()
	{
		Start(new MatchOptions { HumanA = false });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		// Far from team A's goal, so the holder dribbles through the volley instead of shooting.
		a.transform.position = new Vector3(-15, 0, 10);
		b.transform.position = new Vector3(20, 0, 0);
		GiveBall(b);
		Assert.Equal("CProtectGoal", a.GetStateName());

		b.rigidbody.velocity = Vector3.zero;
		a.transform.position = b.Pos() + new Vector3(-6, 0, 0);
		a.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
		a.MP = 100f;
		a.ProtectTarget = b;
		a.SetTeamState(CAttack.Instance);
		Assert.Equal("CAttack", a.GetStateName());
		Assert.True(a.IsFiring());

		for (int i = 0; i < 500 && a.IsFiring(); i++)
		{
			Host.Step();
		}
		Assert.False(a.IsFiring());
		Assert.Equal("CProtectGoal", a.GetStateName());
	}
}
