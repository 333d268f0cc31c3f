/*
 * Drives one pooled projectile fired by a field player. Fire sets its velocity and schedules stop
 * after Life seconds. FixedUpdate steers guided shots, grows the scale, spins the mesh, and
 * stretches attached meshes and lines back to the attacker, while collisions choose destroy,
 * bounce, stop or nothing. stop plays sound and effects, stuns non-goalkeeper opponents within
 * StunRange for cannon shots, hides the bullet far below the scene and recycles it a second later
 * through push. Resume arms the scaling phase and level particles apart from Fire, and
 * StunAttacker is read on the line, AutoSpeed, attach, level and stun paths.
 */
using UnityEngine;
using System.Collections;

namespace TalsaVan
{
    public class CBullet: MonoBehaviour
    {
        public StunAnimation stunAnimation;
                
        public float Speed;

        public float Life;

        /// <summary>
        /// Set by the first stop so that later stop calls only replay sound and effects without
        /// hiding or scheduling push again; Fire clears it.
        /// </summary>
        private bool isStop = false;

        [HideInInspector]
        public CWeapon Weapon;

        public AudioClip FireSound;

        public AudioClip DestroySound;

        public float GuideSpeed;

        public bool IsGuided = false;

        public GameObject Target = null;

        public Vector3 Torque;

        public bool IsAttach = false;

        public bool IsMeshStatic = false;

        public StunTypeEnum StunType;

        public Vector3 StunForce;

        public Vector3 StunTorque;

        public Vector3 StunShake;

        public float StunTime = 0.0f;

        public CFieldPlayer StunAttacker;

        [HideInInspector]
        public float StunRange = 0f;

        /// <summary>
        /// When set, Fire multiplies velocity by the distance to the opponent team's Players[1]
        /// divided by 5, so an opponent 10 units away doubles the shot speed.
        /// </summary>
        public bool AutoSpeed = false;

        public GameObject[] LevelPartcile;

        public enum TriggerTypeEnum
        {
            Destroy = 0,
            Bounce = 1,
            Stop = 2,
            None = 3
        };

        public TriggerTypeEnum TriggerType = TriggerTypeEnum.Destroy;

        //only work if TriggerType is Stop
        public bool IsPlayerStop = false;

        public float Accel = 1.0f;

        /// <summary>
        /// Seconds after Resume during which JobScaleTime keeps _isScaleTime on; meanwhile
        /// FixedUpdate adds ScaleFactor per second, so a factor of (1,1,1) over 0.5 s grows the
        /// scale by about 0.5.
        /// </summary>
        public float ScaleTime = 0.0f;

        public Vector3 ScaleFactor = new Vector3(0, 0, 0);

        private bool _isScaleTime = false;

        private Rigidbody _rigidbody;

        private Transform _transform;
        
        /// <summary>
        /// Launch velocity kept apart from the rigidbody's. It orients the transform in FixedUpdate
        /// and is zeroed by Stop triggers, but guidance and bounces change only the rigidbody's
        /// velocity.
        /// </summary>
        private Vector3 _velocity;

        /// <summary>
        /// Child named "Mesh"; it is spun by Torque, stretched for attached bullets, and its
        /// SphereCollider radius is set from StunRange in Resume.
        /// </summary>
        private Transform _mesh;

        public CParticleObject FxDestoryPrefab;

        private CParticleObject fxDestroy;

        public ParticleSystem TrailParticle;

        public CParticleObject FxPlayerPrefab;

        public LineRenderer[] Lines;

		[HideInInspector]
		public Lightning Bolt;
        private BulletType Type
        {
            get;
            set;
        }
        
        /// <summary>
        /// Defaults applied when the component is added or reset in the editor; Life 2 and Speed 10
        /// give a GetRange of 20.
        /// </summary>
        private void Reset() 
        {
            IsAttach = false;
            Life = 2;
            Speed = 10;
            Accel = 1;
            IsGuided = false;
            TriggerType = TriggerTypeEnum.Destroy;
            StunTime = 3;
            StunRange = 0;
            AutoSpeed = false;
        }

		private void Awake() {
			Bolt = GetComponentInChildren<Lightning> ();

            _transform = transform;
            // The Rigidbody may sit on a child, since it is searched with GetComponentInChildren.
            _rigidbody = _transform.GetComponentInChildren<Rigidbody>();
            _mesh = _transform.FindChild("Mesh");
        }

        private void Start()
        {
            // Collapses each line to the bullet's position, so nothing stretched is drawn before
            // the first FixedUpdate places it.
            foreach (LineRenderer line in Lines)
            {
                line.SetPosition(0, _transform.position);
                line.SetPosition(1, _transform.position);
            }

            if (FxDestoryPrefab != null)
            {
                FxDestoryPrefab.CreatePool(1);
            }

            if (FxPlayerPrefab != null)
            {
                FxPlayerPrefab.CreatePool(1);
            }
        }
        private void FixedUpdate()
        {
            if (!isStop)
            {
                // Guidance runs only while the bullet moves, so a zeroed bullet stays put. It
                // blends the flat direction to Target with the current heading by GuideSpeed and
                // then multiplies by Speed: GuideSpeed 1 aims straight at the target, 0 keeps the
                // heading, and values in between give less than Speed whenever the two directions
                // differ.
                if (IsGuided && Target != null)
                {
                    if (_rigidbody.velocity.sqrMagnitude > 0)
                    {
                        //find instant move direction
                        Vector3 d1 = (Target.transform.position - _transform.position);
                        d1.y = 0;

                        //direction of current speed
                        Vector3 d2 = _rigidbody.velocity.normalized;

                        d1 = d1.normalized;

                        _rigidbody.velocity = d1 * GuideSpeed + (1 - GuideSpeed) * d2;
                        _rigidbody.velocity *= Speed;
                    }
                }

                if(_isScaleTime)
                {
                    _transform.localScale += Time.fixedDeltaTime * ScaleFactor;
                }
            }

            // Spin is applied even after the bullet has stopped.
            if (Torque.sqrMagnitude > 0)
            {
                _mesh.Rotate(Torque * Time.fixedDeltaTime);
            }

            // Facing follows _velocity, not the rigidbody, so after a Stop trigger zeroes it the
            // bullet keeps its last facing.
            if (!IsAttach && _velocity.sqrMagnitude > 0)
            {
                _transform.rotation = GUtil.FollowVelociy(_transform.position, _velocity);
            }

            // cylinder
            if (IsAttach && !IsMeshStatic)
            {
                // The mesh sits halfway between parent and bullet at the bullet's height, with z
                // scale twice the gap; a 3-unit gap gives scale.z 6. This needs a parent
                // transform.
                Vector3 p1 = _transform.parent.position;
                Vector3 p2 = _transform.position;
                p1.y = p2.y;

                _mesh.transform.position = (p1 + p2) * 0.5f; 
                Vector3 d = p2 - p1;

                Vector3 scale = _mesh.transform.localScale;
                scale.z = d.magnitude * 2;

                _mesh.transform.localScale = scale;
            }

            foreach (LineRenderer line in Lines)
            {
                // Each line runs from the attacker's BulletPosition to the bullet, flattened to
                // the attacker's height.
                Vector3 p1 = StunAttacker.BulletPosition.position;
                Vector3 p2 = _transform.position;
                p2.y = p1.y;

                line.SetPosition(0, p1);
                line.SetPosition(1, p2);
            }
        }

        private void Update()
        {
        }

        public void Fire(Vector3 dir)
        {
            isStop = false;

            // dir is scaled by Speed as given, so a non-unit dir changes the launch speed.
            _velocity = dir * Speed;

            if (AutoSpeed)
            {
                Vector3 diffDis = StunAttacker.OpponentTeam.Players[1].Pos() - StunAttacker.Pos();
                _velocity *= (diffDis.magnitude / 5);
            }
            _rigidbody.velocity = _velocity;

            if (FireSound != null)
            {				
				CSingleton<CAudioMgr>.Instance.PlaySound(FireSound, string.Empty, false, false);
            }

            if (IsAttach)
            {
                StunAttacker.SendMessage("OnBulletAttached");
            }
            
            // stop cancels this pending call, so a bullet destroyed by a hit does not run stop
            // again when Life runs out.
            Invoke("stop", Life);
        }

        public void Resume()
        {
            _isScaleTime = true;

            if (LevelPartcile != null && LevelPartcile.Length > 0)
            {
                for (int i = 0; i < LevelPartcile.Length; i++)
                {
                    // Element i is active only when the weapon level equals i + 1; level 2 shows
                    // LevelPartcile[1] alone.
                    LevelPartcile[i].SetActive(StunAttacker.WeaponInfo.level == (i + 1));
                }

                _mesh.GetComponent<SphereCollider>().radius = StunRange;
            }          

            if (ScaleTime > 0)
            {
                // Growth then starts from unit scale rather than from whatever scale the pooled
                // object kept.
                _transform.localScale = Vector3.one;
            }

            StartCoroutine("JobScaleTime");

			if(Bolt)			
				Bolt.gameObject.SetActive (true);
        }

        private void stop()
        {
            if (IsInvoking("stop"))
            {
                CancelInvoke("stop");
            }

			if(Bolt)			
				Bolt.gameObject.SetActive (false);

            if (DestroySound != null)
            {
				CSingleton<CAudioMgr>.Instance.PlaySound(DestroySound, string.Empty, false, false);
            }

            // Cannon stuns reach opponents other than goalkeepers that are strictly closer than
            // StunRange to the bullet, measured in 3D.
            if (CSceneSingleton<CSoccerPitch>.Instance.GameOn && StunType == StunTypeEnum.Cannon && StunRange > 0)
            {
                foreach (CPlayerBase pcFieldPlayer in StunAttacker.OpponentTeam.Players)
                {
                    if (pcFieldPlayer.Role == CPlayerRole.GoalKeeper)
                    {
                        continue;
                    }

                    Vector3 diffDis = pcFieldPlayer.Pos() - _transform.position;

                    if (diffDis.magnitude < StunRange)
                    {
                        pcFieldPlayer.SetStunOn(gameObject);
                    }
                }
            }

            if (FxDestoryPrefab != null)
            {               
                fxDestroy = FxDestoryPrefab.Spawn(_transform.position);
                fxDestroy.Play();

                if (StunRange > 0)
                {
                    Transform stunRangeFx = fxDestroy.transform.FindChild("StunRange");
                    if (stunRangeFx != null)
                    {
                        // The particle size is the stun diameter, so a range of 2.5 gives size 5.
                        stunRangeFx.GetComponent<ParticleSystem>().startSize = StunRange * 2;
                    }
                }

                fxDestroy.ReserveRecycle();
            }
            
            if (!isStop)
            {
                // The bullet is reset to unit scale and moved 100000 units down, out of the play
                // area, while effects finish; push recycles it after one second.
                isStop = true;

                _transform.localScale = Vector3.one;
                _transform.Translate(0, -100000, 0);
                Invoke("push", 1);

                if (IsAttach)
                {
                    // Pairs with the OnBulletAttached message sent in Fire.
                    StunAttacker.SendMessage("OnBulletDetached");
                }
            }
        }

        private void push()
        {
            //recycle
            this.Recycle<CBullet>();

            if(TrailParticle != null)
            {
                // Clearing the trail keeps the next use of this pooled bullet from showing the old
                // trail.
                TrailParticle.Clear();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Hits on objects with the bullet's own tag are ignored.
            if (collision.gameObject.tag != tag)
            {
                switch (this.TriggerType)
                {
                    case TriggerTypeEnum.Destroy:
                        stop();
                        break;                        
                    case TriggerTypeEnum.Bounce:
                        break;
                    case TriggerTypeEnum.Stop:
                        // Halts the bullet unless the hit is on the "Kicker" layer and
                        // IsPlayerStop is false.
                        if (IsPlayerStop || LayerMask.LayerToName(collision.collider.gameObject.layer) != "Kicker")
                        {
                            _rigidbody.velocity = _velocity = Vector3.zero;
                        }
                        break;
                    case TriggerTypeEnum.None:
                        break;
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag != tag)
            {
                switch (this.TriggerType)
                {
                    case TriggerTypeEnum.Destroy:
                        stop();
                        break;
                    case TriggerTypeEnum.Bounce:
                        // Reverses z when the other object is wider in x than in z, as for a wall
                        // along x, and reverses x otherwise. A scale of (20,1,1) reverses z; only
                        // local scale is compared, not rotation.
                        Vector3 velocity = _rigidbody.velocity;
                        if (other.transform.localScale.x >
                            other.transform.localScale.z)
                        {
                            velocity.z = -velocity.z;
                        }
                        else
                        {
                            velocity.x = -velocity.x;
                        }
                        _rigidbody.velocity = velocity;
                        break;
                    case TriggerTypeEnum.Stop:
                        if (IsPlayerStop || LayerMask.LayerToName(other.gameObject.layer) != "Kicker")
                        {
                            _rigidbody.velocity = _velocity = Vector3.zero;
                        }
                        break;
                    case TriggerTypeEnum.None:
                        break;
                }
            }
        }       

        private IEnumerator JobScaleTime()
        {
            yield return new WaitForSeconds(ScaleTime);

            // Ends the growth that FixedUpdate applies while _isScaleTime is set.
            _isScaleTime = false;

            yield return null;
        }

        public float GetRange()
        {
            // Straight-line reach at constant Speed over Life, leaving out AutoSpeed and guidance;
            // Life 2 and Speed 10 give 20.
            return Life * Speed;
        }
    }
}
