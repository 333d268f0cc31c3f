using UnityEngine;

namespace TalsaVan
{
    /// <summary>
    /// A character's weapon, kept on a "Weapon/&lt;no&gt;_&lt;name&gt;" prefab. The owner's fire job
    /// reads the volley's timing and fan from it and calls Fire once per bullet; the count and the
    /// bullet speed come from the CWeaponInfo row of the owner's weapon level.
    /// </summary>
    public class CWeapon : MonoBehaviour
    {
        public CBullet Bullet;

        // BuildWeapon squares and doubles it into the owner's WeaponRangeSqrt.
        public float Range;

        public float FireMP;

        // A computer player attacks only with at least this much MP.
        public float AIFireMP;

        // A computer player fires only when its target lies within this many degrees ahead.
        public float AttackAngle;

        // Bullets start at the auto-target mark that travels to the opponent while charging.
        public bool AutoTarget;

        public string AnimationName;

        public FireType AnimationType;

        // Seconds between the fire animation and the first bullet.
        public float Delay;

        // Degrees between neighbouring bullets of the fan.
        public float FireAngle;

        // Sideways distance between neighbouring bullets.
        public float FireSpacing;

        public bool FireSpacingFixed;

        public float FireIntervalOdd;

        public float FireIntervalEven;

        // How far ahead a fully charged bullet starts.
        public float TargetDistance;

        // Upward angle of every bullet in degrees.
        public float YAngle;

        public void Init()
        {
            Bullet.CreatePool(1);
        }

        /// <summary>
        /// Sends one bullet from pos along dir at the row's speed times ratio. The bullet and its
        /// children take the team tag, so the shooter's own team does not stop or stun it.
        /// </summary>
        public void Fire(CFieldPlayer owner, Vector3 pos, Vector3 dir, float ratio, string tag, Transform parent, GameObject target, CWeaponInfo info)
        {
            CBullet bullet = Bullet.Spawn(pos);
            Transform t = bullet.transform;

            // Faces the flight at once: a knockback on the first step follows the bullet's forward.
            t.rotation = GUtil.FollowVelociy(pos, dir);
            bullet.gameObject.tag = tag;
            foreach (Transform child in t)
            {
                child.gameObject.tag = tag;
            }

            bullet.StunAttacker = owner;
            bullet.Target = target;
            bullet.Speed = info.bulletSpeed * ratio;

            if (bullet.IsAttach)
            {
                t.parent = parent;
            }

            bullet.Fire(dir);
            bullet.Resume();
        }
    }
}
