using TalsaVan;
using UnityEngine;

/// <summary>
/// The prefabs the scene serves through Resources: the effects ("Effect/&lt;name&gt;") that players
/// and bullets spawn from their pools, and a weapon per character ("Weapon/&lt;name&gt;") with its
/// bullet ("Bullet/&lt;name&gt;"). The weapon rows of the game data give each volley's bullet count
/// and speed.
/// </summary>
public static class Prefabs
{
	/// <summary>The number LayerMask.LayerToName calls "Bullet".</summary>
	const int BulletLayer = 8;

	static readonly string[] Effects = { "fx_tackle", "fx_player_attacked", "fx_player_charging", "fx_dash_trail", "fx_bullet_destroy", "fx_bullet_player" };

	public static void Register()
	{
		foreach (string name in Effects)
		{
			GameObject fx = new GameObject(name);
			fx.AddComponent<CParticleObject>();
			fx.AddComponent<ParticleSystem>();
			if (name == "fx_bullet_destroy")
			{
				// A cannon's blast sizes this ring to its stun range.
				GameObject ring = new GameObject("StunRange");
				ring.transform.parent = fx.transform;
				ring.AddComponent<ParticleSystem>();
			}
			Host.RegisterPrefab("Effect/" + name, fx);
		}

		// A quick fan straight ahead; a hit pushes the player away from the shooter.
		CWeapon shotgun = Weapon("01_Shotgun", 0.15f);
		shotgun.Range = 6f;
		shotgun.FireMP = 30f;
		shotgun.AIFireMP = 50f;
		shotgun.AttackAngle = 20f;
		shotgun.AnimationName = "Shotgun";
		shotgun.AnimationType = FireType.Single;
		shotgun.Delay = 0.2f;
		shotgun.FireAngle = 12f;
		shotgun.FireSpacing = 0.2f;
		shotgun.TargetDistance = 0.5f;
		shotgun.Bullet.Life = 0.5f;
		shotgun.Bullet.StunType = StunTypeEnum.Attacker;
		shotgun.Bullet.StunTime = 1.5f;
		shotgun.Bullet.StunForce = new Vector3(0f, 0f, -6f);
		shotgun.Bullet.stunAnimation = StunAnimation.KnockBack;

		// One slow ball that bursts where it stops and stuns every opponent around it.
		CWeapon cannon = Weapon("02_Cannon", 0.18f);
		cannon.Range = 8f;
		cannon.FireMP = 40f;
		cannon.AIFireMP = 60f;
		cannon.AttackAngle = 10f;
		cannon.AnimationName = "Cannon";
		cannon.AnimationType = FireType.Single;
		cannon.Delay = 0.4f;
		cannon.TargetDistance = 1f;
		cannon.Bullet.Life = 1.2f;
		cannon.Bullet.StunType = StunTypeEnum.Cannon;
		cannon.Bullet.StunRange = 3f;
		cannon.Bullet.StunTime = 2f;
		cannon.Bullet.StunForce = new Vector3(0f, 300f, 0f);
		cannon.Bullet.stunAnimation = StunAnimation.Falling;

		// Bullets start at the mark that ran to the opponent and steer after it.
		CWeapon homing = Weapon("03_Homing", 0.15f);
		homing.Range = 10f;
		homing.FireMP = 35f;
		homing.AIFireMP = 50f;
		homing.AttackAngle = 45f;
		homing.AutoTarget = true;
		homing.AnimationName = "Homing";
		homing.AnimationType = FireType.MultiShot;
		homing.FireSpacing = 0.5f;
		homing.FireSpacingFixed = true;
		homing.FireIntervalOdd = 0.15f;
		homing.FireIntervalEven = 0.15f;
		homing.Bullet.Life = 2f;
		homing.Bullet.IsGuided = true;
		homing.Bullet.GuideSpeed = 0.2f;
		homing.Bullet.StunType = StunTypeEnum.World;
		homing.Bullet.StunTime = 2f;
		homing.Bullet.stunAnimation = StunAnimation.Drunk;

		// A bolt held from the hand while the fire animation loops: the bullet stays attached to the
		// shooter, drawn by a line and a lightning bolt, and shocks the player it reaches.
		CWeapon lightning = Weapon("04_Lightning", 0.2f);
		lightning.Range = 6f;
		lightning.FireMP = 35f;
		lightning.AIFireMP = 50f;
		lightning.AttackAngle = 15f;
		lightning.AnimationName = "Lightning";
		lightning.AnimationType = FireType.Loop;
		lightning.Bullet.Life = 0.6f;
		lightning.Bullet.IsAttach = true;
		lightning.Bullet.IsMeshStatic = true;
		lightning.Bullet.StunType = StunTypeEnum.World;
		lightning.Bullet.StunTime = 1.5f;
		lightning.Bullet.stunAnimation = StunAnimation.Drunk;
		lightning.Bullet.Lines = new LineRenderer[] { lightning.Bullet.gameObject.AddComponent<LineRenderer>() };
		GameObject bolt = new GameObject("Bolt");
		bolt.transform.parent = lightning.Bullet.transform;
		bolt.AddComponent<Lightning>();

		// A slow orb that passes through players and pulls the ones it stuns after it.
		CWeapon blackHole = Weapon("05_BlackHole", 0.4f);
		blackHole.Range = 7f;
		blackHole.FireMP = 40f;
		blackHole.AIFireMP = 60f;
		blackHole.AttackAngle = 15f;
		blackHole.AnimationName = "BlackHole";
		blackHole.AnimationType = FireType.Single;
		blackHole.Delay = 0.3f;
		blackHole.TargetDistance = 1f;
		blackHole.Bullet.Life = 1.5f;
		blackHole.Bullet.TriggerType = CBullet.TriggerTypeEnum.None;
		blackHole.Bullet.StunType = StunTypeEnum.BlackHole;
		blackHole.Bullet.StunTime = 1.5f;
		// Its length is the pull's speed.
		blackHole.Bullet.StunForce = new Vector3(0f, 0f, 5f);
		blackHole.Bullet.stunAnimation = StunAnimation.Falling;

		foreach (CWeapon weapon in new CWeapon[] { shotgun, cannon, homing, lightning, blackHole })
		{
			Host.RegisterPrefab("Bullet/" + weapon.name, weapon.Bullet.gameObject);
			Host.RegisterPrefab("Weapon/" + weapon.name, weapon.gameObject);
		}
	}

	/// <summary>The registered effect prefab of that name.</summary>
	public static CParticleObject Effect(string name)
	{
		return (Resources.Load("Effect/" + name) as GameObject).GetComponent<CParticleObject>();
	}

	/// <summary>
	/// A weapon and its bullet: a body without gravity and a "Mesh" child whose trigger sphere on
	/// the bullet layer is what players and other objects meet.
	/// </summary>
	static CWeapon Weapon(string name, float radius)
	{
		GameObject bulletObject = new GameObject(name + "_Bullet");
		bulletObject.AddComponent<Rigidbody>().useGravity = false;
		GameObject mesh = new GameObject("Mesh");
		mesh.transform.parent = bulletObject.transform;
		mesh.layer = BulletLayer;
		SphereCollider sphere = mesh.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		CBullet bullet = bulletObject.AddComponent<CBullet>();
		bullet.Lines = new LineRenderer[0];
		bullet.FxDestoryPrefab = Effect("fx_bullet_destroy");
		bullet.FxPlayerPrefab = Effect("fx_bullet_player");
		bullet.FireSound = MatchScene.Sound("BulletFire");
		bullet.DestroySound = MatchScene.Sound("BulletDestroy");

		CWeapon weapon = new GameObject(name).AddComponent<CWeapon>();
		weapon.Bullet = bullet;
		return weapon;
	}
}
