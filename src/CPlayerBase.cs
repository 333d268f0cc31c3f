/*
 * Drives one soccer player's movement, ball handling, kicking, dashing, tackling and stun
 * reactions on top of the mesh and animation base class. Each physics step in FixedUpdate turns
 * either the steering sum or a tackle pull into rigidbody force, turns the player toward a look
 * target, caps horizontal speed and, while this player is the pitch's BallPlayer, pins the ball to
 * a contact point chosen by _ballControl. Stats arrive through SetStat, which maps levels 1 to 10
 * linearly onto fixed ranges. A kick runs as a timed sequence: playKick sets the kick state to
 * DOING and schedules kick and EndKickJob with Invoke, kick releases the ball with a computed
 * force, and EndKickJob returns the state to READY. Dash, tackle and stun also end through Invoke
 * timers that restore the speed cap or clear flags.
 */
using UnityEngine;

public class CPlayerBase : CPlayerMesh
{
    public bool IsHuman;

    public string Nation;
    protected CCharacter _character;

    public AudioClip TackleSound;

    public CParticleObject FxTacklePrefab;
    CParticleObject fxTackle;

    public GameObject FxTackleTrace;

    protected CSteering _Steering;

    protected int _HomeRegion;

    protected CSoccerPitch _Pitch;

    /// <summary>
    /// Flat direction the body turns toward in FixedUpdate; a zero vector leaves the rotation
    /// unchanged.
    /// </summary>
    protected Vector3 _lookTarget = Vector3.zero;

    protected CSoccerBall _ball = null;

    protected Transform _ballT = null;

    /// <summary>
    /// The value (-1,-1,-1) set in Start means no explicit look point, and FixedUpdate then faces
    /// along the applied force.
    /// </summary>
    public Vector3 LookAt;

    Quaternion _rotateTarget;

    public bool IsAnimationPlaying = false;

    public string CurrentAnimation;

    public static Vector3 FieldAreaScale;

    /// <summary>
    /// Time.time of the last Dash, compared with DashInterval in CanDash.
    /// </summary>
    float _dashTime;
    public float DashInterval;
    protected float DashDuration;
    public float DashMP;
    public float DashMaxSpeed;
    public float DashForce;
    GameObject dashTrail;

    public AudioClip[] KickSound = new AudioClip[2];

    public float AILevel = 1.0f;
    protected float RotatePenalty = 1.0f;

    public float MP;
    protected float MaxMP;
    protected float MPIncrease;
    public int WeaponGrade;
    protected float AttackAccuracy;
    protected float AttackMPRatio;

    protected float MaxSpeed;
    /// <summary>
    /// Speed cap actually applied in FixedUpdate; MaxSpeed is the base that ChangeMaxSpeed scales
    /// to produce it.
    /// </summary>
    protected float _MaxSpeed;

    protected float _SpeedForce;
    public float StunRecovery = 1.0f;

    public float TackleMaxSpeed;
    public float TackleForce;
    public float RotateForce;
    public float AttackSpeedRatio;
    public float MaxChaseDistance = float.MaxValue;

    protected float MaxPassingForce;
    protected float MaxShootingForce;
    protected float _kickAccuracy;
    /// <summary>
    /// READY allows a new kick, DOING blocks movement force until kick runs, and CAN_RUN lasts from
    /// kick until EndKickJob resets it to READY.
    /// </summary>
    protected KickStateType _kickState;
    protected float _lastKickTime;
    float _kickTime;
    protected float _kickAngle;
    protected float _kickPower;
    protected float _kickPowerRatio;
    protected Vector3 _kickDirection;
    /// <summary>
    /// Selects where FixedUpdate places the ball each step while this player holds it.
    /// </summary>
    protected BallControl _ballControl;
    /// <summary>
    /// Fixed ball position used by BallControl.Place, set once in playKick.
    /// </summary>
    protected Vector3 _ballPlace;


    /// <summary>
    /// Time.time when the ball was gained, or 0 after it was lost.
    /// </summary>
    public float BallTime;
    public Transform[] Hands;

    protected bool _isFiring;

    protected bool _isBulletAttached;

    protected CParticleObject fxPlayer;

    protected bool _isStun;
    /// <summary>
    /// Stun state copied from the bullet in SetStunOn and consumed by FixedUpdate until SetStunOff
    /// runs.
    /// </summary>
    protected Vector3 _stunTorque;
    protected TalsaVan.StunTypeEnum _stunType;
    public Transform _stunAttacker;
    protected Transform _stunBullet;
    protected Vector3 _stunForce;
    protected float _stunMagnitude;
    /// <summary>
    /// Sign of the sum of the stun force components; for Attacker stuns a negative sign moves the
    /// player away from the attacker instead of toward it.
    /// </summary>
    protected float _stunSign;
    public AudioClip[] DamageSound = new AudioClip[2];

    protected bool _isTackle;
    public float TackleDuration;
    /// <summary>
    /// Time.time when the last tackle started; CanTackle measures TackleInterval from it.
    /// </summary>
    float _tackleTime;
    public float TackleInterval;
    public float TackleMP;

    protected float _jumpTime;
    public float JumpInterval;
    public float JumpShootMP;
    protected CJumpCamera JumpCamera;

    /// <summary>
    /// Only drawn as gizmo cubes in OnDrawGizmos.
    /// </summary>
    protected Vector3[] _nextPos = new Vector3[5];
    public Vector3 Pos()
    {
        return _t.position;
    }

    public CPlayerRole Role
    {
        get;
        set;
    }
    public CSoccerTeam Team
    {
        get;
        set;
    }

    public CSoccerTeam OpponentTeam
    {
        get
        {
            return Team.Opponent;
        }
    }

    public float DistanceToBall
    {
        get;
        set;
    }
    public CSteering Steering
    {
        get
        {
            return _Steering;
        }
    }

    public float PassingForce
    {
        get;
        set;
    }

    public int DefaultRegion
    {
        get;
        set;
    }

    public int AttackRegion
    {
        get;
        set;
    }

    public CCharacter Character
    {
        get
        {
            return _character;
        }
    }

    public float GetMaxSpeed()
    {
        return MaxSpeed;
    }

    public float SpeedForce
    {
        get
        {
            return _SpeedForce;
        }
    }

    public float KickAccuracy
    {
        get
        {
            return _kickAccuracy;
        }
    }

    public bool HasBall()
    {
        return (CSceneSingleton<CSoccerPitch>.Instance.BallPlayer == this);
    }
    
    public bool CanKick()
    {
        return (_kickState == KickStateType.READY);
    }

    public KickStateType KickState
    {
        get
        {
            return _kickState;
        }
    }

    /// <summary>
    /// Because BallTime becomes 0 when the ball is lost, this then returns the full Time.time.
    /// </summary>
    public float BallTimeElapsed()
    {
        return Time.time - BallTime;
    }

    public bool IsFiring()
    {
        return _isFiring;
    }

    public bool IsBulletAttached()
    {
        return _isBulletAttached;
    }

    public bool IsStun()
    {
        return _isStun;
    }

    public bool IsTackle()
    {
        return _isTackle;
    }

    public virtual string GetStateName()
    {
        return "none";
    }

    /// <summary>
    /// Editor defaults; SetStat replaces most of these values for a match.
    /// </summary>
    protected virtual void Reset()
    {
        // Only the object named exactly "PlayerA1" starts as the human player.
        IsHuman = (name == "PlayerA1");
        MaxSpeed = 7.7f;
        _MaxSpeed = MaxSpeed;
        _SpeedForce = 40.0f;
        TackleForce = 2000;
        RotateForce = 6.0f;
        AttackSpeedRatio = 1.0f;
        MaxPassingForce = 5000;
        MaxShootingForce = 1500;
        TackleDuration = 1f;
        TackleInterval = 3;
        TackleMP = 10;
        JumpInterval = 5;
        Nation = "usa";

        DashInterval = 0.5f;
        DashDuration = 0.3f;
        DashMP = 30f;
        DashMaxSpeed = 1.8f;
    }
    
    /// <summary>
    /// Linear interpolation where level 1 gives min and level 10 gives max, e.g. min 100, max 130,
    /// level 4: 100 + 30 * 3 / 9 = 110. The arithmetic is in float, so levels outside 1 to 10
    /// extrapolate past the range.
    /// </summary>
    protected float getStatValue(float min, float max, int level)
    {
        return min + (max - min) * (level - 1) / 9;
    }

    /// <summary>
    /// Reads each feature level from info.values by PlayerFeature index. Several ranges run from
    /// high to low, so a higher level lowers the value: MP_CONSUME gives a cost ratio from 1.1 down
    /// to 0.9, GUARD gives a stun-time multiplier from 1.4 down to 0.9, and SHOT gives a spread
    /// from 20 degrees down to 0.
    /// </summary>
    public virtual void SetStat(CStatInfo info)
    {
        MaxMP = getStatValue(100, 130, info.values[(int)PlayerFeature.MAX_MP]);
        MPIncrease = getStatValue(6.5f, 8.5f, info.values[(int)PlayerFeature.MP_RECOVER]);
        WeaponGrade = info.values[(int)PlayerFeature.WEAPON];
        AttackAccuracy = 0.0f;
        AttackMPRatio = getStatValue(1.1f, 0.9f, info.values[(int)PlayerFeature.MP_CONSUME]);
        StunRecovery = getStatValue(1.4f, 0.9f, info.values[(int)PlayerFeature.GUARD]);

        DashInterval = 0f;
        DashDuration = 0.15f;
        DashMaxSpeed = getStatValue(6.2f, 6.5f, info.values[(int)PlayerFeature.SPEED]);

        _SpeedForce = getStatValue(20000, 26000, info.values[(int)PlayerFeature.SPEED]);
        RotateForce = getStatValue(22f, 26, info.values[(int)PlayerFeature.SPEED]);
        // SPEED level 10 gives 5.3 here, and a non-human player then gets 5.3 * 0.9 = 4.77.
        MaxSpeed = getStatValue(4.7f, 5.3f, info.values[(int)PlayerFeature.SPEED]);

        TackleMaxSpeed = 3f;

        // Recomputes the applied cap from the MaxSpeed just set, including the with-ball reduction
        // if the ball is held.
        ChangeMaxSpeed(1f);

        MaxShootingForce = getStatValue(43, 50, info.values[(int)PlayerFeature.SHOT]);
        MaxPassingForce = 42f;
        // Used in ShootAuto as the maximum random yaw in degrees for non-human shots.
        _kickAccuracy = getStatValue(20, 0, info.values[(int)PlayerFeature.SHOT]);

        // The AI multipliers run after ChangeMaxSpeed above, so here only MaxSpeed is reduced and
        // _MaxSpeed keeps its earlier value until ChangeMaxSpeed or Start sets it again.
        if (!IsHuman)
        {
            RotateForce *= 0.55f;
            _SpeedForce *= 0.75f;
            MaxSpeed *= 0.9f;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _Steering = new CSteering();

        // The parent object's name picks the slot in SelectedCharacter: "TeamA" uses slot 0 and
        // any other name uses slot 1.
        int index = _t.parent.name == "TeamA" ? 0 : 1;

        // A non-empty selection replaces Nation before the character lookup; otherwise the Nation
        // set in the inspector or in Reset stays.
        if (!string.IsNullOrEmpty(CMonoSingleton<CPlayerSetting>.Instance.SelectedCharacter[index]))
        {
            Nation = CMonoSingleton<CPlayerSetting>.Instance.SelectedCharacter[index];
        }
        _character = CPlayerSetting.FindCharacter(Nation);
    }

    protected override void Start()
    {
        base.Start();
        _Steering.Player = this;
        _Pitch = CSceneSingleton<CSoccerPitch>.Instance;
        _ball = CSceneSingleton<CSoccerBall>.Instance;
        _ballT = _ball.transform;
        _lookTarget = _t.position;
        // Sets the "no explicit look point" marker checked in FixedUpdate.
        LookAt = new Vector3(-1, -1, -1);

        // The team comes from the parent object, and the player's tag becomes the team object's
        // name.
        Team = _t.parent.gameObject.GetComponent<CSoccerTeam>();
        gameObject.tag = Team.name;
        Steering.SetBallTransform(_ball.transform);
        _kickState = KickStateType.READY;
        _isStun = false;
        _MaxSpeed = MaxSpeed;
        AttackSpeedRatio = 1.0f;

        // Pre-creates two pooled tackle effects so that Tackle can Spawn from the pool.
        if (FxTacklePrefab) ObjectPoolExtensions.CreatePool<CParticleObject>(FxTacklePrefab, 2);

        dashTrail = _t.FindChild("fx_player_dash_trail").gameObject;
        dashTrail.SetActive(false);

        FxTackleTrace.SetActive(false);

        GameObject jumpCameraObject = GameObject.FindGameObjectWithTag("JumpCamera");
        if (jumpCameraObject != null)
        {
            JumpCamera = jumpCameraObject.GetComponent<CJumpCamera>();
        }
    }

    /// <summary>
    /// Needs Team, which is set in Start, so it must not run before Start. Width and depth scale
    /// fully with the character, while height changes by only a fifth of that: for scale 1.5 the
    /// result is (1.5, 1.1, 1.5).
    /// </summary>
    public void LoadCharacter()
    {
        _character = CPlayerSetting.FindCharacter(Nation);

        CUserCharacter userChar = CPlayerSetting.FindUserCharacter(Nation);

        LoadCharacter(Nation, _character, userChar, Team.Index == 0, Role);

        Vector3 tempScale = _character.scale * Vector3.one;
        tempScale.y = 1f + (_character.scale - 1f) * 0.2f;
        _t.localScale = tempScale;
        rigidbody.mass = _character.weight;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // The force stays zero while stunned, so no steering or tackle push is applied during a
        // stun.
        Vector3 sum = Vector3.zero;
        if (!_isStun)
        {
            if (_isTackle)
            {
                // A tackle ignores steering and pulls straight at the ball with TackleForce.
                Vector3 tackleDir = (_ball.Pos() - Pos()).normalized;
                sum = tackleDir * TackleForce;
            }
            else
            {
                sum = Steering.SumForces();
            }
        }

        // Compares against the (-1,-1,-1) marker: an explicit LookAt faces that point, otherwise
        // the player faces along the force.
        if (LookAt != new Vector3(-1, -1, -1))
        {
            _lookTarget = LookAt - _t.position;
        }
        else
        {
            _lookTarget = sum.normalized;
        }

        // Flattening keeps the later LookRotation upright.
        _lookTarget = new Vector3(_lookTarget.x, 0, _lookTarget.z);

        if (sum.sqrMagnitude > 0.0f)
        {
            // No force is applied while a kick is in its DOING phase, which holds the kicker in
            // place until kick runs.
            if (_kickState != KickStateType.DOING)
            {
                float angle = Vector3.Angle(sum, _t.forward);
                float moveAngle = 30;

                if (!IsStun() && !_isFiring && !IsBulletAttached())
                {
                    // Goalkeepers are pushed in any direction. Other players are pushed only when
                    // the force lies within 30 degrees of their facing; otherwise they lose 3% of
                    // their velocity each physics step while they turn.
                    if (Role == CPlayerRole.GoalKeeper)
                    {
                        _r.AddForce(sum);
                    }
                    else
                    {
                        if (angle < moveAngle)
                        {
                            _r.AddForce(sum * AttackSpeedRatio);
                        }
                        else
                            _r.velocity *= 0.97f;
                    }
                }
            }
        }

        // The animator receives squared speed, not speed.
        _anim.SetFloat("Speed", _r.velocity.sqrMagnitude);

        if (IsStun())
        {
            // Stunned players spin by _stunTorque, and their velocity is set directly instead of
            // driven by force.
            _t.Rotate(_stunTorque * Time.fixedDeltaTime);
            if (_stunType == TalsaVan.StunTypeEnum.Attacker)
            {
                Vector3 dir = _stunAttacker.position - Pos();
                dir.y = 0;
                dir.Normalize();
                // The velocity points along the flat line to the attacker, with size
                // _stunMagnitude and direction flipped by _stunSign.
                _r.velocity = dir * _stunMagnitude * _stunSign;
            }
            else if (_stunType == TalsaVan.StunTypeEnum.BlackHole && _stunBullet != null)
            {
                Vector3 dir = _stunBullet.position - Pos();
                dir.y = 0;

                // A BlackHole stun draws the player toward the bullet for as long as the bullet
                // transform exists.
                _r.velocity = dir.normalized * _stunMagnitude;
            }
        }
        else
        {
            if (_lookTarget != Vector3.zero)
            {
                if (_isTackle)
                {
                    // During a tackle the body snaps to face the ball rather than turning
                    // gradually.
                    _t.rotation = Quaternion.LookRotation((_ball.Pos() - _t.position).normalized);
                }
                else
                {
                    // The lerp factor is fixedDeltaTime * RotateForce * RotatePenalty; for example
                    // 0.02 * 24 * 1 = 0.48, which covers about half the remaining turn each step.
                    _t.rotation = Quaternion.Lerp(_t.rotation, Quaternion.LookRotation(_lookTarget), Time.fixedDeltaTime * RotateForce * RotatePenalty);
                }
            }

            // Only the horizontal part is capped at _MaxSpeed; the vertical velocity is kept so
            // that jumps and falls are not clipped.
            Vector3 clampVelocity = Vector3.ClampMagnitude(_r.velocity, _MaxSpeed);
            _r.velocity = new Vector3(clampVelocity.x, _r.velocity.y, clampVelocity.z);
        }

        if (HasBall())
        {
            Vector3 ballContactPoint = Vector3.zero;
            // The contact point depends on how the ball is held: 1.1 units ahead at about half
            // ball height for dribbling, between the two hands for a catch, the fixed _ballPlace
            // during a kick wind-up, the second hand for a throw, and 1.1 ahead for a jump kick.
            switch (_ballControl)
            {
                case BallControl.Dribble:
                    ballContactPoint = _t.position + _t.forward * 1.1f;
                    ballContactPoint.y = _t.position.y + _ball.transform.lossyScale.y * 0.55f;
                    break;
                case BallControl.Catch:
                    ballContactPoint = (Hands[0].position + Hands[1].position) * 0.5f;
                    break;
                case BallControl.Place:
                    ballContactPoint = _ballPlace;
                    break;
                case BallControl.Throw:
                    ballContactPoint = Hands[1].position;
                    break;
                case BallControl.Jump:
                    ballContactPoint = _t.position + _t.forward * 1.1f;
                    break;
            }

            // While airborne the ball height follows the player's height, which overrides the y
            // value chosen above.
            if (IsJumping())
            {
                ballContactPoint.y = _t.position.y + _ball.transform.lossyScale.y * 0.6f;
            }
            _ball.transform.position = ballContactPoint;
            // The ball is moved by setting its transform every physics step rather than by
            // physics.
            _ball.SetBoundBall();
        }

    }

    /// <summary>
    /// The horizontal velocity is cleared only when not stunned, so stun motion continues, but the
    /// human input force is always cleared.
    /// </summary>
    public void Stop()
    {
        if (!IsStun())
            _r.velocity = new Vector3(0, _r.velocity.y, 0);

        Steering.HumanForce = Vector3.zero;
    }

    /// <summary>
    /// Called with true when the ball is gained and false when it is lost; losing it also clears
    /// the hold mode, so FixedUpdate no longer has a contact rule to apply.
    /// </summary>
    public virtual void OnHaveBallChange(bool isGet)
    {
        if (isGet)
        {
            BallTime = Time.time;
        }
        else
        {
            BallTime = 0;
            _ballControl = BallControl.None;
        }
    }

    public bool IsThreatened()
    {
        return false;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
    }

    /// <summary>
    /// Needs at least DashMP mana and more than DashInterval seconds since the last dash.
    /// </summary>
    public bool CanDash()
    {
        if (MP < DashMP) return false;

        return _dashTime + DashInterval < Time.time;
    }

    /// <summary>
    /// The cap is MaxSpeed times the ratio, further multiplied by DecreaseWithBall while holding
    /// the ball. For example, MaxSpeed 5 with ratio 1 and DecreaseWithBall 0.8 gives a cap of 4.
    /// </summary>
    public void ChangeMaxSpeed(float ratio)
    {
        _MaxSpeed = MaxSpeed * ratio;
        _MaxSpeed *= (HasBall()) ? CSingleton<CSoccerParam>.Instance.DecreaseWithBall : 1f;
    }

    public void Dash()
    {
        // The mana cost is clamped so that MP stays within 0 to MaxMP.
        MP = Mathf.Clamp(MP - DashMP, 0, MaxMP);

        _dashTime = Time.time;

        // A player at rest (speed below about 0.32) dashes along its facing; a moving player
        // dashes along its current velocity, at DashMaxSpeed in both cases.
        if (_r.velocity.sqrMagnitude < 0.1f)
        {
            _r.velocity = DashMaxSpeed * _t.forward.normalized;
        }
        else
        {
            _r.velocity = DashMaxSpeed * _r.velocity.normalized;
        }

        // DashMaxSpeed is passed as a ratio, so for DashDuration seconds the cap becomes MaxSpeed
        // * DashMaxSpeed and the instant velocity set above is not clipped.
        ChangeMaxSpeed(DashMaxSpeed);
        Invoke("dashOff", DashDuration);

        dashTrail.SetActive(true);
    }

    void dashOff()
    {
        ChangeMaxSpeed(1f);
        // This assignment comes after ChangeMaxSpeed, so the cap ends up at plain MaxSpeed,
        // without the with-ball reduction, until the next ChangeMaxSpeed call.
        _MaxSpeed = MaxSpeed;

        // The trail stays visible 0.6 s after the speed boost ends.
        Invoke("dashTrailOff", 0.6f);
    }

    void dashTrailOff()
    {
        dashTrail.SetActive(false);
    }

    /// <summary>
    /// Does not check TackleInterval; callers use CanTackle for that. The tackle is refused while
    /// the game is off, while stunned or while already tackling. It returns true when a tackle
    /// starts, and endTackle runs TackleDuration seconds later.
    /// </summary>
    public virtual bool Tackle()
    {
        if (!CSceneSingleton<CSoccerPitch>.Instance.GameOn) return false;

        if (_isStun) return false;
        if (_isTackle) return false;

        CSingleton<CAudioMgr>.Instance.PlaySound(TackleSound, string.Empty, false, false);
        fxTackle = ObjectPoolExtensions.Spawn<CParticleObject>(FxTacklePrefab, _t.position);
        fxTackle.transform.parent = transform;
        // The pooled effect is parented to the player and turned 180 degrees about the vertical
        // axis, so it follows the player.
        fxTackle.transform.localRotation = Quaternion.Euler(0, 180, 0);
        fxTackle.Play();
        FxTackleTrace.SetActive(true);
        
        _anim.SetTrigger("Tackle");
        // TackleMaxSpeed is a ratio on MaxSpeed, so the default 3 triples the cap during the
        // tackle.
        ChangeMaxSpeed(TackleMaxSpeed);

        Invoke("endTackle", TackleDuration);
        // While this flag is set, FixedUpdate replaces steering with the pull toward the ball, and
        // SetStunOn ignores hits.
        _isTackle = true;
        _tackleTime = Time.time;

        return true;
    }

    void endTackle()
    {
        // The player stops dead at the end of the tackle before its speed cap is restored.
        _r.velocity = Vector3.zero;
        fxTackle.ReserveRecycle();
        ChangeMaxSpeed(1f);
        Invoke("endTackleTrace", 0.2f);
        _isTackle = false;
    }

    void endTackleTrace()
    {
        FxTackleTrace.SetActive(false);
    }

    public virtual bool CanTackle()
    {
        if (_isTackle) return false;

        // The interval is counted from the start of the last tackle: a tackle at t = 10 with
        // interval 3 allows the next one from t = 13.
        return Time.time - _tackleTime >= TackleInterval;
    }

    public virtual bool CanChaseBall()
    {
        // Chasing is blocked while stunned and for the whole kick sequence, until EndKickJob sets
        // the state back to READY.
        if (IsStun()) return false;
        if (_kickState != KickStateType.READY) return false;

        return true;
    }

    public virtual bool CanHaveBall()
    {
        if (!this.gameObject.activeInHierarchy) return false;
        if (!CanChaseBall())
            return false;

        // Goalkeepers can take a ball up to 4 units high; other players only up to 2.
        if (Role == CPlayerRole.GoalKeeper)
        {
            if (_ballT.position.y > 4.0f) return false;
        }
            
        if (Role != CPlayerRole.GoalKeeper)
        {
            if (_ballT.position.y > 2.0f) return false;
        }

        Vector2 myPos = new Vector2(_t.position.x, _t.position.z);
        Vector2 ballPos = new Vector2(_ballT.position.x, _ballT.position.z);
        float sqrMag = Vector2.SqrMagnitude(ballPos - myPos);
        // Scaling the keeper's squared distance by 0.7 stretches the keeper's reach by about 1.2
        // times (1 / sqrt 0.7).
        if (Role == CPlayerRole.GoalKeeper)
            sqrMag *= 0.7f;

        if (sqrMag < CSingleton<CSoccerParam>.Instance.HaveBallDisSqrt)
        {
            return true;
        }

        return false;
    }

    public virtual bool MessageHandler(CTelegram msg)
    {
        return false;
    }

    /// <summary>
    /// Sums each opponent's squared distance, capped at SafeDistanceSqrt, so a larger score means
    /// more room; with every opponent far away the score reaches the opponent count times
    /// SafeDistanceSqrt.
    /// </summary>
    public float GetSafeScore()
    {
        CSoccerTeam tm = OpponentTeam;

        float dist;
        float score = 0f;

        foreach (CPlayerBase player in tm.Players)
        {
            dist = (player.Pos() - _t.position).sqrMagnitude;
            dist = Mathf.Clamp(dist, 0, CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt);
            score += dist;
        }

        return score;
    }

    /// <summary>
    /// The target is shared with the other behaviors and with AtTarget, so a later StartSeek or
    /// StartArrive replaces it.
    /// </summary>
    public void StartSeek(Vector3 target)
    {
        Steering.FlagOn(CSteering.BehaviorType.seek);
        Steering.Target = target;
    }

    public void StopAll()
    {
        Steering.FlagOff(CSteering.BehaviorType.none);
    }
    public void StopSeek()
    {
        Steering.FlagOff(CSteering.BehaviorType.seek);
    }

    public void StartArrive(Vector3 target)
    {
        Steering.FlagOn(CSteering.BehaviorType.arrive);
        Steering.Target = target;
    }

    public void StopArrive()
    {
        Steering.FlagOff(CSteering.BehaviorType.arrive);
    }


    public void StartPursuitBall()
    {
        Steering.FlagOn(CSteering.BehaviorType.pursuit);
    }

    public void StopPursuitBall()
    {
        Steering.FlagOff(CSteering.BehaviorType.pursuit);
    }

    public void StartSeparation()
    {
        Steering.FlagOn(CSteering.BehaviorType.separation);
    }

    public void StopSeparation()
    {
        Steering.FlagOff(CSteering.BehaviorType.separation);
    }

    /// <summary>
    /// With isInterposeRatio set, the steering code reads the distance as a ratio rather than an
    /// absolute distance.
    /// </summary>
    public void StartInterpose(float DistFromTarget, bool isInterposeRatio)
    {
        Steering.FlagOn(CSteering.BehaviorType.interpose);

        Steering.InterposeDist = DistFromTarget;
        Steering.IsInterposeRatio = isInterposeRatio;
    }

    public void StopInterpose()
    {
        Steering.FlagOff(CSteering.BehaviorType.interpose);
    }
    public void TrackBall()
    {
    }

    public void TrackTarget()
    {
    }

    public bool BallWithinKickingRange()
    {
        return false;
    }

    public bool BallWithinReceivingRange()
    {
        return false;
    }

    public void SetDefautPosition()
    {
        _t.position = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(DefaultRegion).Center;
    }

    public bool InHomeRegion()
    {
        // Counts as home when within about 0.32 units (square root of 0.1) of the home region's
        // center.
        if ((Pos() - HomeRegion().Center).sqrMagnitude < 0.1f)
        {
            return true;
        }

        return false;
    }

    public bool IsAheadOfAttacker()
    {
        return false;
    }

    public bool AtSupportSpot()
    {
        return false;
    }

    /// <summary>
    /// The parameter is compared with a squared flat distance, so the default 0.15 means roughly
    /// 0.39 units.
    /// </summary>
    public bool AtTarget(float distance = 0.15f)
    {
        if ((TalsaVan.GUtil.GetVector2(Pos()) - TalsaVan.GUtil.GetVector2(Steering.Target)).sqrMagnitude < distance)
        {
            return true;
        }

        return false;
    }

    public bool IsClosetTeamMemberToBall()
    {
        return false;
    }

    public bool PositionInFrontOfPlayer(Vector3 position)
    {
        return false;
    }

    public bool IsClosestPlayerOnPitchToBall()
    {
        return false;
    }

    /// <summary>
    /// Same test as HasBall, but through the cached _Pitch reference, which is set only in Start.
    /// </summary>
    public bool IsControllingPlayer()
    {
        return (_Pitch.BallPlayer == this);
    }

    public bool InHotRegion()
    {
        return false;
    }

    public float DistToOppGoal()
    {
        return 1.0f;
    }

    public float DistToHomeGoal()
    {
        return 1.0f;
    }

    public void SetDefaultHomeRegion()
    {
        _HomeRegion = DefaultRegion;
    }

    public CRegion HomeRegion()
    {
        return _Pitch.GetRegion(_HomeRegion);
    }

    /// <summary>
    /// Goalkeepers are ignored; a shot counts as unsafe if any other opponent is within the square
    /// root of SafeShootSqrt.
    /// </summary>
    public bool IsSafeShoot()
    {
        CSoccerTeam tm = OpponentTeam;

        float distance;
        for (int i = 0; i < tm.Players.Length; ++i)
        {
            if (tm.Players[i].Role == CPlayerRole.GoalKeeper)
                continue;

            distance = (tm.Players[i].Pos() - _t.position).sqrMagnitude;
            if (distance < CSingleton<CSoccerParam>.Instance.SafeShootSqrt)
                return false;
        }

        return true;
    }

    public bool IsSafe()
    {
        CSoccerTeam tm = OpponentTeam;

        float distance;
        for (int i = 0; i < tm.Players.Length; ++i)
        {
            if (tm.Players[i].Role == CPlayerRole.GoalKeeper)
                continue;

            distance = (tm.Players[i].Pos() - _t.position).sqrMagnitude;
            if (distance < CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt)
                return false;

            if (_isStun)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Requires the game on, enough mana for JumpShootMP, and JumpInterval seconds since _jumpTime.
    /// </summary>
    public bool CanJump()
    {
        if (!CSceneSingleton<CSoccerPitch>.Instance.GameOn)
            return false;

        if (MP < JumpShootMP) return false;

        return Time.time > _jumpTime + JumpInterval;
    }

    /// <summary>
    /// Any height above 0.3 counts as airborne, and this choice changes ball placement and kick
    /// angles elsewhere.
    /// </summary>
    public bool IsJumping()
    {
        return _t.position.y > 0.3f;
    }

    void backToNormalSpeed()
    {
        Time.timeScale = 1;
    }

    public void PassAuto()
    {
        // Team.Players[1] is taken as the pass target; if that object is inactive, the opponent
        // team's Players[1] is used instead.
        Vector3 forwardPlayerPos = Team.Players[1].Pos();
        if (!Team.Players[1].gameObject.activeSelf)
            forwardPlayerPos = OpponentTeam.Players[1].Pos();

        float toDistance = Vector3.Distance(forwardPlayerPos, Pos());
        // The comparison result becomes playKick's isThrow argument, so a target nearer than 40%
        // of the field width takes the throw path.
        bool isMax = toDistance < CSoccerPitch.FieldWidth * .4f;
        playKick(isMax);
    }

    public void ShootAuto(Vector3 dir, float ratio)
    {
        dir.y = 0;
        dir.Normalize();

        // Non-human shots are turned by a random yaw of up to KickAccuracy degrees either way.
        if (!IsHuman)
        {
            dir = Quaternion.AngleAxis(Random.Range(-1f, 1f) * KickAccuracy, Vector3.up) * dir;
        }

        _kickPowerRatio = ratio;
        // Remaps the charge into 0.7 to 1.0 of MaxShootingForce, e.g. 0.5 gives 0.85. A jump shot
        // ignores the charge and uses 0.8 to 0.9.
        ratio = 0.7f + 0.3f * ratio;

        if (IsJumping())
        {
            ratio = Random.Range(0.8f, 0.9f);
            if (IsHuman && JumpCamera != null)
                JumpCamera.StartJumpFollow();
        }

        _kickDirection = dir;
        // An angle of 180 falls outside the -90 to 90 range in calcKickForce, so the loft is
        // computed there instead of taken from this value.
        _kickAngle = 180f;
        _kickPower = ratio * MaxShootingForce;

        playKick(false);
    }

    public void Shoot(Vector3 dir, float ratio, float angle)
    {
        _kickPowerRatio = ratio;
        // Manual shots map the charge into 0.5 to 1.0 of MaxShootingForce and keep the caller's
        // angle.
        ratio = 0.5f + 0.5f * ratio;

        _kickDirection = dir;
        _kickAngle = angle;
        _kickPower = ratio * MaxShootingForce;

        playKick(false);
    }

    /// <summary>
    /// Uses passing force with the caller's angle; isThrow set to true puts the ball at the hand
    /// and plays the throw animation.
    /// </summary>
    public void Throw(Vector3 dir, float ratio, float angle)
    {
        _kickPowerRatio = ratio;
        _kickDirection = dir;
        _kickAngle = angle;
        _kickPower = ratio * MaxPassingForce;

        playKick(true);
    }

    /// <summary>
    /// Pass power is linear in the ratio with no floor, and the 180 angle defers the loft to
    /// calcKickForce.
    /// </summary>
    public void Pass(Vector3 dir, float ratio)
    {
        _kickPowerRatio = ratio;
        _kickDirection = dir;
        _kickAngle = 180f;
        _kickPower = ratio * MaxPassingForce;

        playKick(false);
    }

    /// <summary>
    /// Does nothing unless the player holds the ball and the kick state is READY. _kickPowerRatio
    /// must already be set, because it picks the sound, the animation and the timing.
    /// </summary>
    void playKick(bool isThrow)
    {
        if (!HasBall()) return;
        if (_kickState != KickStateType.READY) return;

        if (_kickPowerRatio < 0.5f)
        {
            CSingleton<CAudioMgr>.Instance.PlaySound(KickSound[0], string.Empty, false, false);
        }
        else
        {
            CSingleton<CAudioMgr>.Instance.PlaySound(KickSound[1], string.Empty, false, false);
        }
            
        _kickState = KickStateType.DOING;
        _lastKickTime = Time.time;      

        if (!isThrow)
        {
            if (Role == CPlayerRole.GoalKeeper)
            {
                // A goalkeeper sets the ball 2 units ahead, other players 1 unit ahead; while
                // grounded the ball is held there at 0.6 of its scale height until kick runs.
                _ballPlace = _t.position + _t.forward * 2;
            }
            else
            {
                _ballPlace = _t.position + _t.forward * 1;
            }
            if (!IsJumping())
            {
                _ballControl = BallControl.Place;
                _ballPlace.y = _ball.transform.lossyScale.y * 0.6f;
            }
            else
            {
                _ballControl = BallControl.Jump;
            }

            // The animation starts 15% into its clip. Field players with a soft ratio below 0.5
            // play the pass clip, and every other non-throw kick plays the kick clip.
            if (_kickPowerRatio < 0.5f && Role != CPlayerRole.GoalKeeper)
                _anim.Play("Base Layer.Pass", 0, 0.15f);
            else
                _anim.Play("Base Layer.Kick", 0, 0.15f);
        }
        else
        {
            _ballControl = BallControl.Throw;
            _anim.Play("Base Layer.Throw", 0, 0);
        }

        // The wind-up delay before kick runs: ShootTime for field players, 10% shorter for soft
        // kicks, and separate keeper times for throws and passes.
        float backSwingTime = 0.4f;
        if (Role != CPlayerRole.GoalKeeper)
        {
            CFieldPlayer fieldPlayer = this as CFieldPlayer;
            if (fieldPlayer)
            {
                fieldPlayer.ResetShootPower();
            }

            backSwingTime = CSingleton<CSoccerParam>.Instance.ShootTime;

            if (_kickPowerRatio < 0.5f)
            {
                backSwingTime *= 0.9f;
            }
        }
        else if (isThrow)
        {
            backSwingTime = CSingleton<CSoccerParam>.Instance.KeeperThrowTime;
        }
        else
        {
            backSwingTime = CSingleton<CSoccerParam>.Instance.KeeperPassTime;
        }

        Invoke("kick", backSwingTime);
        // EndKickJob is scheduled 0.5 s after kick so that it finds the state already at CAN_RUN
        // and resets it to READY.
        Invoke("EndKickJob", backSwingTime + 0.5f);
    }

    /// <summary>
    /// Power grows linearly up to 70% of the field width and is then clamped to 1; with a width of
    /// 40, a target 14 units away gives 14 / 28 = 0.5.
    /// </summary>
    public float CalcPassPower(bool isMax, Vector3 targetPos)
    {
        if (isMax)
            return 1f;

        float distance = (Pos() - targetPos).magnitude;
        float maxPassDistance = CSoccerPitch.FieldWidth * .7f;
        float power = Mathf.Clamp(distance / maxPassDistance, 0, 1);

        return power;
    }

    Vector3 calckKeeperPassForce()
    {
        CPlayerBase friendPlayer = Team.Players[1];
        if (!Team.Players[1].gameObject.activeSelf)
            friendPlayer = OpponentTeam.Players[1];

        // Aims where the teammate will be one second from now, based on its current velocity.
        Vector3 targetPos = friendPlayer.Pos() + friendPlayer.rigidbody.velocity;

        float contactRatio = 0f;
        Vector3 dir = Vector3.zero;

        float distToGate = (targetPos - Team.HomeGoal).magnitude;
        // If that point is within three region widths of the keeper's own goal, the keeper instead
        // clears to the center line (x = 0) at 40% of the field height, on the side opposite to
        // where the opponent's Players[1] stands along z.
        if (distToGate < CSceneSingleton<CSoccerPitch>.Instance.RegionWidth * 3)
        {
            Vector3 forwardPlayerPos = OpponentTeam.Players[1].Pos();
            if (forwardPlayerPos.z > 0)
                targetPos = new Vector3(0, 0, -CSoccerPitch.FieldHeight * 0.4f);
            else
                targetPos = new Vector3(0, 0, CSoccerPitch.FieldHeight * 0.4f);

            contactRatio = CalcPassPower(false, targetPos);
            dir = (targetPos - Pos()).normalized;
        }
        else
        {
            Vector3 realDir = targetPos - Pos();
            realDir.y = 0;

            // The power is measured to a point 1.9 units beyond the target, so the ball carries
            // slightly past the receiver.
            contactRatio = CalcPassPower(false,  targetPos + realDir.normalized * 1.9f );
            dir = realDir.normalized;
        }

        // The integer overload of Random.Range excludes the maximum, so the angle is a whole
        // number from 45 to 54.
        _kickAngle = UnityEngine.Random.Range(45, 55);
        // Setting y to the sine of the angle and then normalizing gives a shallower climb than the
        // angle itself: 50 degrees gives y = 0.766 and a climb of about 37.5 degrees.
        dir.y = Mathf.Sin(_kickAngle * Mathf.Deg2Rad);
        dir.Normalize();
        Vector3 kickForce = dir * contactRatio * MaxPassingForce;

        return kickForce;
    }

    Vector3 calcKickForce()
    {
        Vector3 kickForce = Vector3.zero;
        // The force grows with height by up to double, reached at height 30.
        float powerByHeight = 1 + Mathf.Clamp01(_t.position.y / 30f);
        // An angle strictly between -90 and 90 is used as given; the 180 set by Pass and ShootAuto
        // selects one of the automatic branches below.
        if (-90 < _kickAngle && _kickAngle < 90)
        {
        }
        else if (IsJumping())
        {
            // Jump shots aim downward by 5 degrees for every 4 units of height, limited to -5
            // degrees. Away from the center line, more than 15% of the width in z, they get lift
            // of |z| / width * 20 degrees.
            _kickAngle = Mathf.Clamp(_t.position.y / 4f * -5, -5, 0);

            if (Mathf.Abs(_t.position.z) > CSoccerPitch.FieldWidth * 0.15f)
            {
                _kickAngle += Mathf.Abs(_t.position.z) / CSoccerPitch.FieldWidth * 20;
            }

        }
        else
        {
            float maxKickAngle = Random.Range(20f, 30f);
            // Ground kicks rise only above half of MaxShootingForce: with power 0.85 * max and a
            // random limit of 25, (0.35) * 2 * 25 = 17.5 degrees; any power at or below half gives
            // 0.
            _kickAngle = Mathf.Clamp((_kickPower - MaxShootingForce * 0.5f) / MaxShootingForce * 2 * maxKickAngle, 0, maxKickAngle);
		}

        Vector3 targetDirection = new Vector3(_kickDirection.x, Mathf.Sin(_kickAngle * Mathf.Deg2Rad), _kickDirection.z);
        targetDirection.Normalize();
        kickForce = targetDirection * _kickPower;
        kickForce *= powerByHeight;
        
        return kickForce;
    }

    void kick()
    {
        // Moves DOING to CAN_RUN before the ball check, so a kick that lost the ball still leaves
        // the DOING phase.
        if (_kickState == KickStateType.DOING)
            _kickState = KickStateType.CAN_RUN;
        if (!HasBall()) return;
        // Releasing the ball before Kick stops FixedUpdate from placing it at the contact point
        // again.
        CSceneSingleton<CSoccerPitch>.Instance.BallPlayer = null;

        Vector3 kickForce;

        if (Role == CPlayerRole.GoalKeeper)
        {
            kickForce = calckKeeperPassForce();
        }
        else
        {
            kickForce = calcKickForce();
        }
        _ball.Kick(kickForce);

        // GoalKeeper helps catching ball
        Vector3 ballPos = _ball.Pos();
        // Only field players' kicks alert goalkeepers. Every goalkeeper on the pitch other than
        // the kicker is asked, including the kicker's own keeper: a result of 1 starts a catch on
        // foot, 2 starts a diving catch, and either one adds a count in column 1 of Statics for
        // that keeper's opponent team.
        if (Role != CPlayerRole.GoalKeeper)
        {
            foreach (CPlayerBase player in CSceneSingleton<CSoccerPitch>.Instance.Players)
            {
                if (player.Role != CPlayerRole.GoalKeeper || player == this)
                    continue;

                CGoalKeeper goalKeeper = player as CGoalKeeper;

                float contactSec;
                Vector3 contactPos;
                int catchType = goalKeeper.NeedCatchBall(ballPos, kickForce, out contactSec, out contactPos);
                if (catchType == 0)
                    continue;

                if (catchType == 1)
                {
                    goalKeeper.SetIndividualState(CCatchBallMove.Instance);
                    goalKeeper.MoveToCatch(contactSec, contactPos);
                    CMonoSingleton<CPlayerSetting>.Instance.Statics[goalKeeper.OpponentTeam.Index, 1] += 1;
                }
                else if (catchType == 2)
                {
                    goalKeeper.JumpToCatch(contactSec, contactPos);
                    goalKeeper.SetIndividualState(CCatchBallJump.Instance);
                    CMonoSingleton<CPlayerSetting>.Instance.Statics[goalKeeper.OpponentTeam.Index, 1] += 1;
                }
            }
        }
    }

    /// <summary>
    /// If kick has not run yet (state still DOING), it runs kick and checks again after 0.5 s; once
    /// kick has run and set CAN_RUN, the state returns to READY.
    /// </summary>
    protected virtual void EndKickJob()
    {
        if (_kickState == KickStateType.DOING)
        {
            _kickState = KickStateType.DOING;
            kick();
            Invoke("EndKickJob", 0.5f);
        }
        else
        {
            _kickState = KickStateType.READY;
        }
    }

    public virtual void SetStunOff()
    {
        _isStun = false;
        _stunTorque = Vector3.zero;
        _stunForce = Vector3.zero;
        // Only the yaw is kept, so the body is set upright again after a stun spin.
        _t.rotation = Quaternion.Euler(0, _t.rotation.eulerAngles.y, 0);
        _anim.SetTrigger("KnockBackOff");

        if (fxPlayer != null)
            fxPlayer.Stop();
    }

    public virtual void SetStunOn(GameObject bulletObject)
    {
        // Hits are ignored while already stunned or tackling. Each accepted stun adds a count in
        // column 2 of Statics for the opponent team.
        if (_isStun || _isTackle) return;
        _isStun = true;

        CMonoSingleton<CPlayerSetting>.Instance.Statics[OpponentTeam.Index, 2]++;

        if (HasBall())
        {
            CSceneSingleton<CSoccerPitch>.Instance.BallPlayer = null;
            // These are integer Random.Range calls, so x and z are -1 or 0 and y is 3; after the
            // factor of 10 the dropped ball rises at 30.
            Vector3 popDirection = new Vector3(Random.Range(-1, 1), Random.Range(3, 4), Random.Range(-1, 1));
            _ball.rigidbody.velocity = popDirection * 10f;
        }

        CSingleton<CAudioMgr>.Instance.PlaySound(DamageSound[0], string.Empty, false, false);
        CSingleton<CAudioMgr>.Instance.PlaySound(DamageSound[1], string.Empty, false, false);

        Stop();
        TalsaVan.CBullet bullet = bulletObject.GetComponent<TalsaVan.CBullet>();
        // Any pending SetStunOff is cancelled first, so the timer below is the one that ends this
        // stun.
        if (IsInvoking("SetStunOff"))
        {
            CancelInvoke("SetStunOff");
        }
        // The stun length scales with StunRecovery from the GUARD stat: a 2 s bullet stun lasts
        // 2.8 s at level 1 and 1.8 s at level 10.
        Invoke("SetStunOff", bullet.StunTime * StunRecovery);
        _stunTorque = bullet.StunTorque;
        _stunForce = bullet.StunForce;
        _stunMagnitude = _stunForce.magnitude;
        _stunSign = Mathf.Sign(_stunForce.x + _stunForce.y + _stunForce.z);
        _stunType = bullet.StunType;
        _stunBullet = bullet.transform;
        _stunAttacker = bullet.StunAttacker.transform;

        if (bullet.FxPlayerPrefab != null)
        {
            fxPlayer = ObjectPoolExtensions.Spawn<CParticleObject>(bullet.FxPlayerPrefab, _t.localPosition);
            fxPlayer.transform.parent = _t;
            fxPlayer.Play();
            fxPlayer.ReserveRecycle();
        }

        Vector3 knockBackDir;
        // Attacker stuns knock the player back along the bullet object's facing; all other types
        // use the direction of the stun force.
        if (bullet.StunType == TalsaVan.StunTypeEnum.Attacker)
        {
            knockBackDir = bulletObject.transform.forward.normalized;
        }
        else
        {
            knockBackDir = bullet.StunForce.normalized;
        }

        // Only Attacker, World and Cannon stuns add an instant impulse; BlackHole stuns rely on
        // the velocity set each step in FixedUpdate.
        if (bullet.StunType == TalsaVan.StunTypeEnum.Attacker
            || bullet.StunType == TalsaVan.StunTypeEnum.World
            || bullet.StunType == TalsaVan.StunTypeEnum.Cannon)
        {
            _r.AddForce(knockBackDir.normalized * _stunMagnitude, ForceMode.Impulse);
        }

        // The knockback, drunk and falling animations play only for stuns without torque; stuns
        // with torque show the spin instead.
        if (_stunTorque.sqrMagnitude == 0.0f)
        {
            switch (bullet.stunAnimation)
            {
                case TalsaVan.StunAnimation.KnockBack:
                    float lookingAngle = Vector3.Angle(knockBackDir, _t.forward);

                    // A knockback direction within 90 degrees of the player's facing plays the
                    // front variant.
                    if (lookingAngle < 90)
                    {
                        _anim.SetTrigger("KnockBackFront");
                    }
                    else
                    {
                        _anim.SetTrigger("KnockBack");
                    }
                    break;
                case TalsaVan.StunAnimation.Drunk:
                    _anim.SetTrigger("Drunk");
                    break;
                case TalsaVan.StunAnimation.Falling:
                    _anim.SetTrigger("Falling");
                    break;
            }
        }
    }

    void OnDrawGizmos()
    {
        // Guards editor gizmo drawing before Start has assigned Team.
        if (this == null || Team == null) return;

        if (Team.TeamColor == CSoccerTeam.SoccerColor.A)
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.blue;
        }

        for (int i = 0; i < 5; ++i)
        {
            Gizmos.DrawWireCube(_nextPos[i], new Vector3(0.5f, 0.5f, 0.5f));
        }
    }
}
