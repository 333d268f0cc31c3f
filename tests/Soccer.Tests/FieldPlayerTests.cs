using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The field player's states: the computer's dribble and shot, its tackle, volley, cover and
/// retreat against the holder, its move to support, the human's input and the hand-back from
/// CAttack after a volley.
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

	/// <summary>
	/// Gives the human A the ball, facing that way, and sets the computer B, its MP kept full,
	/// that far along x from A, facing A. B has no MP while A takes the ball, so it does not fire early.
	/// </summary>
	static CFieldPlayer Defender(Vector3 facing, float distance)
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		int[] mp = CSingleton<CPlayerSetting>.Instance.MPIncreaseType;
		mp[1] = 1;
		a.transform.rotation = Quaternion.LookRotation(facing);
		GiveBall(a);
		mp[1] = 2;
		b.transform.position = a.Pos() + new Vector3(distance, 0, 0);
		b.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		return b;
	}

	/// <summary>
	/// The keeper of that team takes the ball; returns how much farther from it the computer B,
	/// from rest, stands 0.8 s later.
	/// </summary>
	static float KeeperHolds(int team)
	{
		CPlayerBase keeper = Pitch._team[team].Players[0];
		Field(1).rigidbody.velocity = Vector3.zero;
		Pitch.BallPlayer = keeper;
		float before = (Field(1).Pos() - keeper.Pos()).magnitude;
		Host.Run(0.8f);
		return (Field(1).Pos() - keeper.Pos()).magnitude - before;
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
	public void ComputerHoldsItsFireWhileTheHolderIsBeyondItsWeaponsReach()
	{
		CFieldPlayer b = Defender(Vector3.forward, 0f);
		b.transform.position = Field(0).Pos() + new Vector3(Mathf.Sqrt(b.WeaponRangeSqrt) + 4f, 0, 0);
		bool fired = false;
		Host.Run(0.3f, () => fired |= b.IsFiring());

		Assert.Equal("CProtectGoal", b.GetStateName());
		Assert.False(fired);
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

	[Fact]
	public void ComputerTacklesTheHolderInReach()
	{
		CFieldPlayer b = Defender(Vector3.right, 2.2f);
		RunUntil(() => b.IsTackle(), 0.3f);
	}

	[Fact]
	public void ComputerFiresAtTheHolderWithinItsWeaponsReach()
	{
		// The ball lies 18 degrees off B's facing, too far round for a tackle.
		CFieldPlayer b = Defender(Vector3.forward, 3f);
		RunUntil(() => b.IsFiring(), 0.3f);
	}

	[Fact]
	public void ComputerCoversItsGoalFromTheHolder()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer b = Field(1);
		// No MP, so B neither tackles nor fires.
		CSingleton<CPlayerSetting>.Instance.MPIncreaseType[1] = 1;
		Field(0).transform.position = new Vector3(0, 0, 8);
		GiveBall(Field(0));
		b.transform.position = new Vector3(10, 0, -8);
		b.rigidbody.velocity = Vector3.zero;
		Vector3 cover = Ball.Pos() + (Pitch._team[1].HomeGoal - Ball.Pos()).normalized * CSingleton<CSoccerParam>.Instance.InterposeDist;
		float far = (cover - b.Pos()).magnitude;
		Host.Run(1f);

		Assert.True((cover - b.Pos()).magnitude < far - 2f);
	}

	[Fact]
	public void ComputerFallsBackFromTheOpposingKeeperHoldingTheBall()
	{
		Start(new MatchOptions { HumanA = true });
		Field(1).transform.position = Pitch._team[0].Players[0].Pos() + new Vector3(2, 0, 0);

		Assert.True(KeeperHolds(0) > 1f);
	}

	[Fact]
	public void ComputerMovesToASupportSpotWhenItsKeeperHoldsTheBall()
	{
		Start(new MatchOptions { HumanA = true });
		Field(1).transform.position = new Vector3(10, 0, 0);

		Assert.True(KeeperHolds(1) > 1f);
	}

	[Fact]
	public void ComputerDribblesAroundAnOpponentInItsWay()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		a.transform.position = Vector3.zero;
		a.transform.rotation = Quaternion.LookRotation(Vector3.right);
		b.transform.position = new Vector3(14, 0, 0);
		b.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		GiveBall(b);
		float side = 0f;
		Host.Run(1.5f, () => side = Mathf.Max(side, Mathf.Abs(b.Pos().z)));

		Assert.True(side > 2f, "off the line by " + side);
	}

	[Fact]
	public void HumanMovesWithTheJoystick()
	{
		Start(new MatchOptions { HumanA = true });
		CFieldPlayer a = Field(0);
		EasyJoystick stick = Pitch.GameUI.Joystick[0].FindChild("Player1/MoveTurn").GetComponent<EasyJoystick>();
		float x = a.Pos().x;
		stick.Touch(new Vector2(1f, 0f));
		Host.Run(1f);
		stick.Release();

		Assert.True(a.Pos().x > x + 2f);
	}
}
