/*
 * Plays matches with both field players human, so neither moves by itself, choosing each test's
 * weapon by team A's nation. Bullets are fired through FireBullet, which spends MP, or straight
 * through the weapon's Fire, and then found among the scene's CBullet objects by their
 * StunAttacker. Some tests change the shotgun prefab between building the scene and running it to
 * the kick-off, so the match's bullets carry the change. Hits are read from the opponent's stun
 * state, its FSM and the ball owner.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaVan;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// Weapons and bullets in the match: both field players are human, so neither moves on its own.
/// </summary>
public class WeaponTests : SceneTest
{
	static List<CBullet> Flying(CFieldPlayer owner)
	{
		// Only bullets of this shooter above y = -1 count as in flight; the rest count as gone.
		return Object.FindObjectsOfType(typeof(CBullet)).Cast<CBullet>().Where(b => b.StunAttacker == owner && b.transform.position.y > -1f).ToList();
	}

	/// <summary>The bullet prefab of kor's weapon, before the match pools it.</summary>
	static CBullet Shotgun()
	{
		return ((GameObject)Resources.Load("Bullet/01_Shotgun")).GetComponent<CBullet>();
	}

	static float GroundAngle(Vector3 from, Vector3 to)
	{
		// Signed angle in degrees in the x-z plane from the 2D cross and dot products, with y
		// ignored; from (1,0,0) to (0,0,1) gives atan2(1, 0), 90 degrees.
		return Mathf.Rad2Deg * (float)System.Math.Atan2(from.x * to.z - from.z * to.x, from.x * to.x + from.z * to.z);
	}

	[Fact]
	public void VolleyFansOutTheRowsBulletsAndReusesThemFromThePool()
	{
		Start(new MatchOptions { NationA = "kor", HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		a.MP = 100f;
		a.FireBullet();
		Host.Run(0.3f);

		List<CBullet> volley = Flying(a);
		Assert.Equal(a.WeaponInfo.bulletCount, volley.Count);
		// MP drops by FireMP and may regain up to 5 during the 0.3 seconds.
		Assert.InRange(a.MP, 100f - a._Weapon.FireMP, 100f - a._Weapon.FireMP + 5f);
		Vector3 centre = Vector3.zero;
		foreach (CBullet b in volley)
		{
			Assert.Equal(a.WeaponInfo.bulletSpeed, b.rigidbody.velocity.magnitude, 3);
			Assert.Equal("TeamA", b.transform.FindChild("Mesh").tag);
			centre += b.rigidbody.velocity.normalized;
		}
		// Neighbouring bullets are FireAngle apart, symmetric about the middle of the fan.
		List<float> angles = volley.Select(b => GroundAngle(centre, b.rigidbody.velocity)).OrderBy(x => x).ToList();
		for (int i = 1; i < angles.Count; i++)
		{
			Assert.Equal(a._Weapon.FireAngle, angles[i] - angles[i - 1], 2);
		}
		// Angles summing to zero puts the fan symmetric about its middle.
		Assert.Equal(0f, angles.Sum(), 2);

		Host.Run(2f);
		Assert.Empty(Flying(a));
		a.MP = 100f;
		a.FireBullet();
		Host.Run(0.3f);
		// Every bullet of the second volley must be one of the first volley's objects.
		Assert.Subset(new HashSet<CBullet>(volley), new HashSet<CBullet>(Flying(a)));
	}

	[Fact]
	public void HitStunsTheOpponentAndFreesTheBall()
	{
		Start(new MatchOptions { NationA = "kor", HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		Vector3 forward = a.transform.forward;
		forward.y = 0f;
		// The opponent stands two units straight ahead on the ground, holding the ball.
		b.transform.position = a.Pos() + forward.normalized * 2f;
		Pitch.BallPlayer = b;
		a.MP = 100f;
		a.FireBullet();
		Host.Run(0.5f);

		Assert.True(b.IsStun());
		Assert.Equal(CStun.Instance, b.GetFSM().CurrentState);
		Assert.NotEqual<CPlayerBase>(b, Pitch.BallPlayer);
		// The hit adds one to team A's counter at index 2.
		Assert.Equal(1, CPlayerSetting.Instance.Statics[0, 2]);

		// The stun's effect plays while it lasts and stops with it.
		ParticleSystem effect = Object.FindObjectsOfType(typeof(ParticleSystem)).Cast<ParticleSystem>().Single(p => p.transform.parent == b.transform);
		Assert.True(effect.isPlaying);
		RunUntil(() => !b.IsStun(), 5f);
		Assert.False(effect.isPlaying);
	}

	[Fact]
	public void SpinningStunTurnsByItsTorquePerSecondLateInTheMatch()
	{
		MatchScene.Build(new MatchOptions { NationA = "kor", HumanA = true, HumanB = true });
		Shotgun().StunTorque = new Vector3(0f, 90f, 0f);
		RunUntil(() => Pitch.GameOn, 12f);
		// Twenty seconds pass first so the stun happens late in the match.
		Host.Run(20f);
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		b.transform.position = a.Pos() + a.transform.forward * 2f;
		a.MP = 100f;
		a.FireBullet();
		RunUntil(() => b.IsStun(), 1f);

		float yaw = b.transform.rotation.eulerAngles.y;
		Host.Step();
		// The yaw change is wrapped into -180 to 180: from 359 to 1 gives (1 - 359 + 540) % 360 -
		// 180 = 2; one fixed step must turn 90 * fixedDeltaTime.
		Assert.Equal(90f * Time.fixedDeltaTime, (b.transform.rotation.eulerAngles.y - yaw + 540f) % 360f - 180f, 1);
	}

	[Fact]
	public void AutoSpeedBulletFliesByTheOpponentsDistanceAndAStopBulletHaltsOnAHit()
	{
		MatchScene.Build(new MatchOptions { NationA = "kor", HumanA = true, HumanB = true });
		CBullet prefab = Shotgun();
		prefab.AutoSpeed = true;
		prefab.TriggerType = CBullet.TriggerTypeEnum.Stop;
		prefab.IsPlayerStop = true;
		prefab.Life = 3f;
		RunUntil(() => Pitch.GameOn, 12f);
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		b.transform.position = a.Pos() + Vector3.right * 10f;
		// Fired straight along +x at the opponent 10 units away, with no MP involved.
		a._Weapon.Fire(a, a.Pos() + Vector3.up, Vector3.right, 1f, "TeamA", a.transform, null, a.WeaponInfo);

		CBullet bullet = Flying(a).Single();
		// At this distance the auto speed doubles the weapon's bullet speed.
		Assert.Equal(a.WeaponInfo.bulletSpeed * 2f, bullet.rigidbody.velocity.magnitude, 2);
		RunUntil(() => b.IsStun(), 1f);
		Vector3 hit = bullet.transform.position;
		Host.Run(0.5f);
		// A stop bullet stands still at the point where it hit.
		Assert.Equal(Vector3.zero, bullet.rigidbody.velocity);
		Assert.Equal(hit, bullet.transform.position);
	}

	[Fact]
	public void BulletOfThePlayersOwnTeamPassesWithoutStun()
	{
		Start(new MatchOptions { NationA = "kor", HumanA = true, HumanB = true });
		CFieldPlayer b = Field(1);
		CWeaponInfo info = b.WeaponInfo;
		// Tagged TeamB and fired from two units left of its own team's player, it must fly past
		// without stunning.
		b._Weapon.Fire(b, b.Pos() + new Vector3(-2f, 1f, 0f), Vector3.right, 1f, "TeamB", b.transform, null, info);
		Host.Run(0.5f);

		Assert.False(b.IsStun());
		CBullet bullet = Flying(b).Single();
		Assert.True(bullet.transform.position.x > b.Pos().x + 1f);
	}

	[Fact]
	public void AttachedBoltHoldsTheLoopingFireOnTheShooterUntilItHits()
	{
		Start(new MatchOptions { NationA = "ita", HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		b.transform.position = a.Pos() + a.transform.forward * 4f;
		a.MP = 100f;
		a.FireBullet();
		Host.Step();

		CBullet bolt = Flying(a).Single();
		// The bolt rides on the shooter and keeps its fire animation running until the hit.
		Assert.Same(a.transform, bolt.transform.parent);
		Assert.True(a.IsBulletAttached());
		Assert.True(a.IsInvoking("EndFireAnimation"));
		Assert.True(bolt.Bolt.gameObject.activeSelf);
		RunUntil(() => b.IsStun(), 0.5f);
		Assert.False(a.IsBulletAttached());
		Assert.False(bolt.Bolt.gameObject.activeSelf);
	}

	[Fact]
	public void BlackHolePullsTheStunnedOpponentAfterTheBullet()
	{
		Start(new MatchOptions { NationA = "esp", HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		CFieldPlayer b = Field(1);
		b.transform.position = a.Pos() + a.transform.forward * 3f;
		a.MP = 100f;
		a.FireBullet();
		RunUntil(() => b.IsStun(), 1f);

		CBullet hole = Flying(a).Single();
		Vector3 start = b.Pos();
		Host.Run(0.5f);
		Assert.True(b.IsStun());
		// In half a second the stunned opponent moves more than 1.5 units along the bullet's
		// direction.
		Assert.True(Vector3.Dot(b.Pos() - start, hole.rigidbody.velocity.normalized) > 1.5f);
	}

	[Fact]
	public void HomingBulletsSteerAfterTheOpponent()
	{
		Start(new MatchOptions { NationA = "bra", HumanA = true, HumanB = true });
		CFieldPlayer a = Field(0);
		a.transform.position = new Vector3(-6, 0, 0);
		a.transform.rotation = Quaternion.LookRotation(Vector3.right);
		// Where the charge parks the auto-target mark; the opponent stands to the left of
		// the line of fire.
		a.AutoTargetMark.transform.position = a.Pos();
		// The shooter faces +x from x = -6 and the opponent stands at z = 5, off the line of fire.
		Field(1).transform.position = new Vector3(0, 0, 5);
		a.MP = 100f;
		a.FireBullet();
		Host.Run(0.2f);

		List<CBullet> volley = Flying(a);
		Assert.NotEmpty(volley);
		foreach (CBullet b in volley)
		{
			// Each bullet has gained more than 1 unit per second of z velocity toward the
			// opponent.
			Assert.True(b.rigidbody.velocity.z > 1f);
		}
	}
}
