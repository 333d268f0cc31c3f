/*
 * Controls one soccer player on the pitch, mixing player input, a state machine for the AI and a
 * weapon that fires bullets after a charge. Each frame, Update reads keyboard and joystick for the
 * human on team A, moves it through HumanMove, raises the charge power while charging and
 * regenerates MP. Button handlers begin a charge on press; on release they either shoot the ball
 * with the charged power or start the JobFireBullet coroutine. A team state and an individual
 * state share the state machine, and the individual one wins unless it is CNoneField. Region
 * searches gather candidate regions, sort them, score each with a Get*Score method that returns 0,
 * 1 or 2, and skip regions whose visit count has reached MaxVisit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalsaVan;
using UnityEngine;

public class CFieldPlayer : CPlayerBase {
    /// <summary>
    /// Added as a component in Awake, so it exists before the first SetIndividualState and
    /// SetTeamState calls; Start then calls Init and sets its global state.
    /// </summary>
    CFieldPlayerStateMachine _stateMachine;
    /// <summary>
    /// Set by BuildWeapon to the CWeapon on the loaded prefab; charging, firing, tackling and MP
    /// checks all read it, so BuildWeapon must run before any of them.
    /// </summary>
    public CWeapon _Weapon;
    CWeaponInfo _WeaponInfo;
    /// <summary>
    /// Squared reach used for range checks. It holds r*r + r*r, i.e. the square of the diagonal of
    /// an r-by-r square: the default r = 6 gives 72.
    /// </summary>
    public float WeaponRangeSqrt;

    Transform _bulletPosition;
    public Vector3 ShootTarget = Vector3.zero;
    /// <summary>
    /// Joystick input stored by the joystick callbacks and consumed, then cleared, by the next
    /// Update.
    /// </summary>
    Vector3 _joystickForce;
    /// <summary>
    /// Time.time when the current charge began; ChargeShootPower turns the time elapsed since then
    /// into the shot power.
    /// </summary>
    float _chargeStartTime;
    /// <summary>
    /// True between StartCharge and EndCharge; while set, Update raises the shot power and moves
    /// the auto-target mark.
    /// </summary>
    bool _charging;
    /// <summary>
    /// Each button flag is set on press and checked on release, so a release acts only after a
    /// matching press.
    /// </summary>
    bool _button1Pressed;
    bool _button2Pressed;
    bool _button3Pressed;

    public float KnockbackForce;
    public GameObject FxAttackCharge;
    public GameObject FxShootCharge;
    public float ShootAngle;
    public float ChargePower;
    public UISlider MPSlider;
    public CParticleObject FxPlayerAttacked;
    public CParticleObject FxPlayerCharging;
    public CParticleObject FxDashTrail;

    public AudioClip ChargeSound;
    public AudioClip FireSound;
    public AudioClip JumpSound;

    public int DribbleMaxStep;
    public float DribbleStepTime;
    public CRegion OldRegion;

    float _shootPower;
    GameObject _arrow;
    /// <summary>
    /// Time.time of the last shot, or of the last ResetAttackTime call; CanAttack measures the
    /// AttackInterval cooldown from it.
    /// </summary>
    float _attackTime;
    public float AttackInterval;
    public GameObject AutoTargetMark;
    public CPlayerBase ProtectTarget;

    public CFieldPlayerStateMachine GetFSM() {return _stateMachine;}
    public CWeaponInfo WeaponInfo { get { return _WeaponInfo; } }
    [HideInInspector]
    public Transform BulletPosition { get {return _bulletPosition;} }
    public CRegion BestRegion { get; protected set; }
    public bool BestRegionChanged { get; protected set; }
    public float DribbleStayTime { get; set; }
    public float ShootPower { get { return _shootPower; } }

    /// <summary>
    /// Per-region visit record: count is the visit weight the region searches compare with
    /// MaxVisit; x and z keep the region's grid coordinates.
    /// </summary>
    public class VisitInfo {
        public int count { get; set; }
        public int x { get; set; }
        public int z { get; set; }
    }

    /// <summary>
    /// Keyed by region number. A region with no entry counts as zero visits.
    /// </summary>
    public Dictionary<int, VisitInfo> _regionVisits = new Dictionary<int, VisitInfo>();
    /// <summary>
    /// Index 0 holds the team state and index 1 the individual state; both start as CNoneField.
    /// </summary>
    CState<CFieldPlayer>[] States = new CState<CFieldPlayer>[] {CNoneField.Instance,
                                                                  CNoneField.Instance};

    public override string GetStateName() {
        return GetFSM().CurrentState.ToString();
    }

    /// <summary>
    /// Both states are set to CNoneField here, so the machine starts with no active behaviour until
    /// a team or individual state is assigned.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        _stateMachine = gameObject.AddComponent<CFieldPlayerStateMachine>();
        
        _bulletPosition = _t.FindChild("BulletPosition");
        
        SetIndividualState(CNoneField.Instance);
        SetTeamState(CNoneField.Instance);
    }
    /// <summary>
    /// Editor defaults: with MPIncrease 10 per second and MaxMP 100, MP refills from empty in 10
    /// seconds, and a jump costs 80 of it.
    /// </summary>
    protected override void Reset() {
        base.Reset();

        DribbleMaxStep = 3;
        DribbleStepTime = 0.5f;
        KnockbackForce = 6f;
        ShootAngle = 5f;
        ChargePower = 1f;
        AttackInterval = 1f;

        MaxMP = 100f;
        MP = MaxMP;
        MPIncrease = 10f;
        JumpShootMP = 80f;
    }
    protected override void Start() {
        base.Start();
        
        // Each effect gets a pool of one instance, so OnAttacked spawns from a pool that already
        // exists.
        if (FxPlayerAttacked != null) {
            FxPlayerAttacked.CreatePool(1);
        }
        if (FxPlayerCharging != null) {
            FxPlayerCharging.CreatePool(1);
        }
        FxDashTrail.CreatePool(1);

        _stateMachine.Init(this);
        // CurrentState is cleared after Init, so until a state is set only the global state is
        // active.
        _stateMachine.CurrentState = null;
        _stateMachine.GlobalState = CGlobalPlayerState.Instance;

        // Only the human player on team A subscribes to the joystick events.
        if (IsHuman && Team.TeamColor == CSoccerTeam.SoccerColor.A) {
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }

        _attackTime = Time.time;
        _joystickForce = Vector3.zero;
        
        // Starts with no bullet attached, which sets RotatePenalty to 1 and stops any looping fire
        // animation.
        OnBulletDetached();
        _arrow = _t.FindChild("Arrow").gameObject;
        GameObject number = _t.FindChild("Number").gameObject;
        number.SetActive(false);

        // Default range until BuildWeapon finds weapon data: 6*6 + 6*6 = 72.
        float defaultRange = 6f;
        WeaponRangeSqrt = defaultRange * defaultRange + defaultRange * defaultRange;

        Transform control = _t.FindChild("fx_control_circle");
        // Computer-controlled players lose the control circle, so it is shown only under human
        // players.
        if (control && !IsHuman) {
            GameObject.Destroy(control.gameObject);
        }
    }
    protected override void Update () {
        base.Update();

        if (IsHuman) {
            if (CSoccerPitch.Instance.GameOn) {
                Vector3 nowForce = Vector3.zero;
                // Only the human on team A reads the keyboard, and only it subscribes to the
                // joystick in Start. Other human players move with just the joystick force, which
                // nothing sets for them.
                if (Team.TeamColor == CSoccerTeam.SoccerColor.A) {
                    float x = Input.GetAxis("Horizontal");
                    float y = Input.GetAxis("Vertical");

                    nowForce = new Vector3(x, 0, y);

                    if (Input.GetKeyDown(KeyCode.Z)) On_Button1Down();
                    if (Input.GetKeyDown(KeyCode.X)) On_Button2Down();
                    if (Input.GetKeyUp(KeyCode.C)) On_Button3Down();

                    if (Input.GetKeyUp(KeyCode.Z)) On_Button1Up();
                    if (Input.GetKeyDown(KeyCode.X)) On_Button2Up();
                    if (Input.GetKeyUp(KeyCode.C)) On_Button3Up();
                }
                // Keyboard and joystick forces add up. Clearing the joystick force afterwards
                // means the joystick callback must supply it again each frame for movement to go
                // on.
                HumanMove(nowForce + _joystickForce);
                _joystickForce = Vector3.zero;
            }
        }

        if (_charging) {
            ChargeShootPower();

            // While charging with an auto-target weapon, the visible mark moves toward the
            // opponent at bullet speed, e.g. 10 units per second over a 0.02 s frame moves it 0.2
            // units, and the player faces it.
            if (_Weapon.AutoTarget && AutoTargetMark.gameObject.activeSelf) {
                Vector3 diff = GetAutoTargetDiff();
                Vector3 dir = diff.normalized;
                AutoTargetMark.transform.position += Time.deltaTime * (_WeaponInfo.bulletSpeed * dir);

                LookAt = AutoTargetMark.transform.position;
            }
        }

        if (CSoccerPitch.Instance.GameOn) {
            // The team's MP mode: 0 regenerates MPIncrease per second up to MaxMP, 1 keeps MP
            // empty, 2 keeps it full.
            switch (CPlayerSetting.Instance.MPIncreaseType[Team.Index]) {
            case 0: // default
                MP = Mathf.Clamp(MP + MPIncrease * Time.deltaTime, 0, MaxMP);
                break;
            case 1:
                MP = 0;
                break;
            case 2:
                MP = MaxMP;
                break;
            }

            float newMPValue = MP / MaxMP;
            // The slider is only moved when the change exceeds 5 percent of MaxMP, e.g. 5 MP when
            // MaxMP is 100.
            if (Mathf.Abs(newMPValue - MPSlider.value) > 0.05f) {
                MPSlider.value = newMPValue;
            }
        }
    }
    protected override void FixedUpdate() {
        base.FixedUpdate();

    }

    public override void OnHaveBallChange(bool isGet) {
        base.OnHaveBallChange(isGet);

        // Getting the ball switches ball control to dribbling. Losing it is handled as a release
        // of button 1, so a pending charge is resolved.
        if (isGet) {
            _ballControl = BallControl.Dribble;
        } else {
            On_Button1Up();
        }
    }

    /// <summary>
    /// The team state reaches the state machine only while no individual state is set; otherwise it
    /// is stored and waits until the individual state is cleared.
    /// </summary>
    public void SetTeamState(CState<CFieldPlayer> state) {
        States[0] = state;
        if (States[1] == CNoneField.Instance) {
            GetFSM().ChangeState(States[0]);
        }
    }
    /// <summary>
    /// Setting CNoneField as the individual state hands control back to the stored team state; any
    /// other state takes over at once.
    /// </summary>
    public void SetIndividualState(CState<CFieldPlayer> state) {
        States[1] = state;
        if (States[1] == CNoneField.Instance){
            GetFSM().ChangeState(States[0]);
        } else {
            GetFSM().ChangeState(States[1]);
        }
    }
    public bool IsReadyForNextKick() {
        return true;
    }

    /// <summary>
    /// Resources.Load returns the prefab asset, so _Weapon is the component on that asset and
    /// nothing is instantiated here.
    /// </summary>
    public void BuildWeapon() {
        GameObject objWeapon = Resources.Load("Weapon/" + _character.weapon) as GameObject;
        if (objWeapon != null) {
            _Weapon = objWeapon.GetComponent<CWeapon>();
        }

        _Weapon.Init();

        int no;
        // The first two characters of the prefab name are read as the weapon number, then matched
        // with WeaponGrade to find the weapon data.
        string noText = _Weapon.gameObject.name.Substring(0, 2);
        if (int.TryParse(noText, out no)) {
            CWeaponInfo info = CPlayerSetting.Instance.GameData.Weapons.Find( entry => {
                if (entry.no == no && entry.level == WeaponGrade) return true;
                return false;
            });
            // With no matching entry, or a name that does not start with a number, _WeaponInfo and
            // WeaponRangeSqrt keep their earlier values.
            if (info == null) {
                return;
            }
            _WeaponInfo = info;
            WeaponRangeSqrt = _Weapon.Range * _Weapon.Range + _Weapon.Range * _Weapon.Range;
        } else {
            return;
        }
    }

    /// <summary>
    /// Telegrams are passed straight to the state machine, which routes them to its current states.
    /// </summary>
    public override bool MessageHandler(CTelegram msg) {
        return _stateMachine.HandleMessage(msg);
    }

    /// <summary>
    /// Horizontal offset from the auto-target mark to the opponent; y is zeroed so the mark moves
    /// only across the pitch.
    /// </summary>
    Vector3 GetAutoTargetDiff() {
        GameObject target = FindOpponent();
        Vector3 diff = target.transform.position - AutoTargetMark.transform.position;
        diff.y = 0f;
        return diff;
    }

    /// <summary>
    /// Coroutine that fires one volley. _isFiring blocks tackling until the end, and _attackTime
    /// restarts the attack cooldown at the start of the volley.
    /// </summary>
    IEnumerator JobFireBullet() {
        _isFiring = true;
        _attackTime = Time.time;

        // A looping animation is held on for the bullet's lifetime, and EndFireAnimation turns it
        // off through Invoke.
        if (_Weapon.AnimationType == FireType.Loop) {
            _anim.SetBool(_Weapon.AnimationName, true);
            Invoke("EndFireAnimation", _Weapon.Bullet.Life);
        } else {
            _anim.SetTrigger(_Weapon.AnimationName);
        }

        // A human with an auto-target weapon has already started the charge with button 1, so the
        // charge is only started here for other weapons or for AI players.
        if (!_Weapon.AutoTarget || !IsHuman) {
            StartCharge ();
        }

        if (_Weapon.Delay > 0f) {
            yield return new WaitForSeconds(_Weapon.Delay);
        }
        
        // MP is charged after the weapon delay, and the full FireMP is taken even though the
        // earlier checks scale it by AttackMPRatio.
        MP = Mathf.Clamp(MP - _Weapon.FireMP, 0, MaxMP);

        Vector3 dir = _t.forward.normalized;
        float delay = 1f;

        // AI auto-targeting polls every 0.05 s for up to 2.5 s until the mark, moved by Update, is
        // within about 0.71 units of the opponent (squared distance below 0.5).
        if (_Weapon.AutoTarget && !IsHuman) {
            bool autoTargeting = true;
            float autoTime = Time.time;
            while (autoTargeting && Time.time < autoTime + 2.5f) {
                yield return new WaitForSeconds (0.05f);

                Vector3 diff = GetAutoTargetDiff();
                if (diff.sqrMagnitude < 0.5f) {
                    autoTargeting = false;
                }
            }
        }

        int i = 0;
        int n = _WeaponInfo.bulletCount;
        float step = _Weapon.FireAngle;
        // Bullets fan out around the forward direction. With step 10: three bullets get angles 0,
        // -10, +10; two bullets start half a step over and get +5, -5.
        float firstAngle = n % 2 == 1 ? 0 : step * 0.5f;
        float angleStep = 0f;
        float angleDiff = firstAngle;
        Vector3 offset = Vector3.zero;
        // Sideways vector, perpendicular to the firing direction on the ground plane, scaled to
        // FireSpacing.
        Vector3 spacing = Vector3.Cross(Vector3.up, dir).normalized * _Weapon.FireSpacing;

        Vector3 pos = Vector3.zero;
        Vector3 firstPos = _Weapon.AutoTarget ? AutoTargetMark.transform.position : _bulletPosition.position;
        // With an even count the start is shifted half a spacing, so the bullets sit evenly on
        // both sides of the centre.
        firstPos += n % 2 == 1 ? Vector3.zero : spacing * 0.5f; 

        Vector3 posDiff = Vector3.zero;
        while (i < _WeaponInfo.bulletCount) {
            Vector3 bulletDir = dir;
            if (_Weapon.FireSpacingFixed) {
                posDiff = spacing;
            } else {
                // Without fixed spacing, the offsets grow by i*spacing with alternating sign:
                // offsets 0, -S, +S for three bullets, or +S/2, -S/2 for two.
                posDiff = spacing * i;
            }
            posDiff *= (i % 2 == 0 ? 1 : -1);

            offset += posDiff;
            // Auto-target bullets appear around the mark; others are placed ahead of the muzzle
            // along their own direction, by TargetDistance scaled by the current shot power.
            if (_Weapon.AutoTarget) {
                pos = firstPos + offset;
            } else {
                angleStep = step * i;
                angleStep *= (i % 2 == 0 ? 1 : -1);
                angleDiff += angleStep;
                if (i % 2 == 1) {
                    bulletDir = (Quaternion.AngleAxis (angleDiff, Vector3.up) * dir);
                } else {
                    bulletDir = (Quaternion.AngleAxis (angleDiff, Vector3.up) * dir);
                }

                bulletDir = bulletDir.normalized;
                pos = firstPos + offset + _Weapon.TargetDistance * bulletDir * _shootPower;
            }

            CSingleton<CAudioMgr>.Instance.PlaySound ( FireSound, string.Empty, false, false );
            // The vertical part is set from YAngle before normalizing, so bullets climb at that
            // angle whatever the horizontal spread.
            bulletDir.y = Mathf.Sin (_Weapon.YAngle * Mathf.Deg2Rad);
            _Weapon.Fire (this, pos, bulletDir.normalized, 1f, Team.gameObject.name, _t, FindOpponent(), _WeaponInfo);
            i++;

            // The charge is ended after every bullet; for weapons without auto-target StartCharge
            // below begins a new one, so each later bullet's distance uses power charged during
            // the interval.
            EndCharge ();

            if (_Weapon.AnimationType == FireType.MultiShot && i < _WeaponInfo.bulletCount) {
                _anim.SetTrigger(_Weapon.AnimationName);
            }

            // After an even number of bullets FireIntervalEven is used, otherwise FireIntervalOdd.
            delay = (i % 2 == 0 ? _Weapon.FireIntervalEven : _Weapon.FireIntervalOdd);
            if (delay > 0f) {
                yield return new WaitForSeconds(delay);
            }

            // stun 상태를 체크
            if (_isStun) {
                // Setting i to the count ends the loop, so a stunned player stops firing the rest
                // of the volley.
                i = _WeaponInfo.bulletCount;
            }

            if (!_Weapon.AutoTarget) {
                StartCharge ();
            }
        }

        _isFiring = false;
        // An attack ends here: a player still in CAttack goes back to protecting its goal.
        if (GetFSM().CurrentState == CAttack.Instance) {
            SetTeamState(CProtectGoal.Instance);
        }
        // Ends the charge begun after the last bullet and clears the power and arrow.
        ResetShootPower();
    }

    public void EndFireAnimation() {
        if (_anim != null && _Weapon != null) {
            _anim.SetBool(_Weapon.AnimationName, false);
        }
    }

    /// <summary>
    /// Power starts at zero and grows each frame in Update; the charge effect shown depends on
    /// whether this player holds the ball.
    /// </summary>
    public void StartCharge() {
        _chargeStartTime = Time.time;
        _charging = true;
        _shootPower = 0f;

        if (HasBall()) {
            FxShootCharge.SetActive(true);
        } else {
            FxAttackCharge.SetActive(true);
        }
        _arrow.gameObject.SetActive(true);

        // Charging an auto-target weapon without the ball stops attack movement (AttackSpeedRatio
        // 0) and places the mark at the player, from where Update moves it.
        if (_Weapon.AutoTarget && !HasBall()) {
            AttackSpeedRatio = 0f;


            AutoTargetMark.transform.position = Pos();
            AutoTargetMark.SetActive(true);
        }
    }

    /// <summary>
    /// fxChargeOff is false when a bullet is being fired, which leaves the charge effects visible
    /// until the firing coroutine ends the charge.
    /// </summary>
    void EndCharge(bool fxChargeOff = true) {
        _charging = false;
        AttackSpeedRatio = 1f;

        if (fxChargeOff) {
            FxShootCharge.SetActive(false);
            FxAttackCharge.SetActive(false);
        }

        Vector3 ls = _arrow.transform.localScale;
        ls.z = 0f;
        _arrow.transform.localScale = ls;
        _arrow.gameObject.SetActive(false);

        if (_Weapon.AutoTarget) {
            LookAt = new Vector3 (-1f, -1f, -1f);

            AutoTargetMark.SetActive (false);
        }
    }

    /// <summary>
    /// Power is elapsed time times ChargePower, clamped to 0..1: with ChargePower 1, half a second
    /// gives 0.5 and any time past one second gives 1. The arrow's z scale shows it.
    /// </summary>
    void ChargeShootPower() {
        float elapsed = Time.time - _chargeStartTime;
        _shootPower = Mathf.Clamp(elapsed * ChargePower, 0f, 1f);

        Vector3 ls = _arrow.transform.localScale;
        ls.z = _shootPower > 0f ? _shootPower : 0f;
        _arrow.transform.localScale = ls;
    }

    public void ResetShootPower() {
        EndCharge();

        _shootPower = 0f;
        Vector3 ls = _arrow.transform.localScale;
        ls.z = 0f;
        _arrow.transform.localScale = ls;
    }

    public void ResetAttackTime() {
        _attackTime = Time.time;
    }

    /// <summary>
    /// Both the cooldown since _attackTime and an ongoing tackle block an attack; AttackInterval 1
    /// means at most one attack per second.
    /// </summary>
    public bool CanAttack() {
        if (Time.time - _attackTime < AttackInterval) {
            return false;
        }
        if (IsTackle()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Takes the opponent team's player at index 1 as the opponent for aiming and bullets.
    /// </summary>
    GameObject FindOpponent() {
        return OpponentTeam.Players[1].gameObject;
    }

    Vector3 getBulletPos() {
        return new Vector3 (_t.position.x, _t.localScale.y * 0.5f, _t.position.z);
    }

    float getChargePercent() {
        return 1f;
    }

    /// <summary>
    /// During a kick the input force is dropped. Any non-zero input puts the player in
    /// CHumanControl, so input overrides AI states.
    /// </summary>
    void HumanMove( Vector3 force ) {
        if (CSoccerPitch.Instance.GameOn) {
            if (_kickState == KickStateType.DOING) {
                force = Vector3.zero;
            }
            Steering.HumanForce = force * SpeedForce;
            if (force.sqrMagnitude > 0f && GetFSM().CurrentState != CHumanControl.Instance) {
                GetFSM().ChangeState(CHumanControl.Instance);
            }
        } else {
            Steering.HumanForce = Vector3.zero;
        }
    }

    /// <summary>
    /// MP must cover FireMP scaled by AttackMPRatio and the cooldown must have passed. Humans may
    /// then fire freely; AI also needs a non-goalkeeper opponent within BulletRangeSqrt of a
    /// 10000-unit ray straight ahead.
    /// </summary>
    public bool CanFireBullet() {
        if (MP < _Weapon.FireMP * AttackMPRatio) {
            return false;
        }
        if (!CanAttack()) {
            return false;
        }

        if (IsHuman) return true;

        foreach (CPlayerBase op in OpponentTeam.Players) {
            if (op.Role == CPlayerRole.GoalKeeper) continue;

            float dist = GUtil.PointToSegmentSqrt(_t.position, _t.position + _t.forward * 10000, op.Pos());
            if (dist < CSingleton<CSoccerParam>.Instance.BulletRangeSqrt) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Only a tackle the base class accepts costs MP and is counted in column 3 of the team's
    /// statistics.
    /// </summary>
    public override bool Tackle() {
        if (!base.Tackle()) { return false; }

        MP = Mathf.Clamp(MP - TackleMP, 0, MaxMP);

        CPlayerSetting.Instance.Statics[Team.Index, 3]++;

        return true;
    }
    /// <summary>
    /// No tackle while a volley is firing, or without TackleMP left.
    /// </summary>
    public override bool CanTackle() {
        if (!base.CanTackle()) return false;

        if (_isFiring) {
            return false;
        }
        return MP >= TackleMP;
    }

    /// <summary>
    /// Both area checks compare the squared distance to the goal directly with the parameter, so
    /// BestShootDistance and MaxShootDistance are in squared units.
    /// </summary>
    public bool InBestShootingArea() {
        float dist = (OpponentTeam.HomeGoal - Pos()).sqrMagnitude;
        return dist<=CSingleton<CSoccerParam>.Instance.BestShootDistance;
    }
    public bool InShootingArea() {
        float dist = (OpponentTeam.HomeGoal - Pos()).sqrMagnitude;
        return dist<=CSingleton<CSoccerParam>.Instance.MaxShootDistance;
    }
    /// <summary>
    /// Needs the ball, the shooting area and at least one shoot target that scores above zero.
    /// </summary>
    public bool CanShoot() {
        if (!HasBall())  {
            return false;
        }
        
        if (!InShootingArea()) {
            return false;
        }
        Vector3 bestTarget = Vector3.zero;            
        return GetBestShootTarget(out bestTarget);
    }
    /// <summary>
    /// Maps the squared goal distance onto 0..1 between the best and maximum distances: with best
    /// 100 and max 400, a squared distance of 250 gives 0.5; anything closer than best gives 0.
    /// </summary>
    public float GetGoalDistanceRatio() {
        float dist = (Pos()-OpponentTeam.HomeGoal).sqrMagnitude;
        float ratio = (dist - CSingleton<CSoccerParam>.Instance.BestShootDistance) / (CSingleton<CSoccerParam>.Instance.MaxShootDistance - CSingleton<CSoccerParam>.Instance.BestShootDistance);
        return Mathf.Clamp(ratio, 0f, 1f);
    }
    public float getShootTargetScore(Vector3 target) {
        // score가 클수록 상대방 선수들을 피할 수 있는 정도가 큰 위치가 된다...
        float score = 0f;
        float dist = 0f;
        // The longer since the last kick, the larger the factor: each second past
        // MaxElapsedShootTime adds 0.6, capped at 5 s, so it runs from 1 to 4; e.g. 2 s past gives
        // 2.2.
        float time = Time.time - _lastKickTime;
        float factor = 1f + Mathf.Clamp(time - CSingleton<CSoccerParam>.Instance.MaxElapsedShootTime, 0f, 5f) * 0.6f;
        float minGoalSqrt = (_t.position-OpponentTeam.HomeGoal).sqrMagnitude;
        foreach (CPlayerBase op in OpponentTeam.Players) {
            if ((op.Pos()-OpponentTeam.HomeGoal).sqrMagnitude>minGoalSqrt) continue; // 거리가 보다 떨어져 있는 선수는 무시..
            // 수비수의 너무 가까우면 슈팅 금지...
            dist = factor * TalsaVan.GUtil.PointToSegmentSqrt(_t.position, target, op.Pos());
            // 공격권 영역밖에서는 선수와 너무 가까우면 슛을 하지 않음
            if (minGoalSqrt>CSingleton<CSoccerParam>.Instance.BestShootDistance && dist<CSingleton<CSoccerParam>.Instance.ShootBlockDistance) {
                return 0f;                
            }
            // Each defender adds its distance from the shot line, capped at SqrtRegion(3), so
            // far-away defenders cannot outweigh a close one.
            dist = Mathf.Clamp(dist, 0f, CSingleton<CSoccerParam>.Instance.SqrtRegion(3f));
            score += dist;
        }
        return score;
    }
    /// <summary>
    /// Tries the nine targets from OpponentTeam.GetShootTarget and keeps the one with the highest
    /// positive score; the goal position is the result when none scores.
    /// </summary>
    public bool GetBestShootTarget(out Vector3 bestTarget) {
        int i;
        float score = 0f;
        // 기본 위치
        bestTarget = OpponentTeam.HomeGoal;
        CRegion fpRegion = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());
        for (i = 0; i < 9; i++) {
            // In the first and last columns near the upper or lower rows, index 0 or 8 is skipped
            // depending on the side.
            if (fpRegion.X == 0) {
                if (fpRegion.Z <= 1 && i == 8) {
                    continue;
                }
                if (fpRegion.Z >= CSceneSingleton<CSoccerPitch>.Instance.RegionZ-2 && i == 0) {
                    continue;
                }
            }
            if (fpRegion.X == CSceneSingleton<CSoccerPitch>.Instance.RegionX-1) {
                if (fpRegion.Z <= 1 && i == 0) {
                    continue;
                }
                if (fpRegion.Z >= CSceneSingleton<CSoccerPitch>.Instance.RegionZ-2 && i == 8) {
                    continue;
                }
            }

            Vector3 target = OpponentTeam.GetShootTarget(i);        
            float cur = getShootTargetScore(target);
            // Only targets scoring above zero qualify, so true means a usable target was found.
            if (cur>0f && score < cur) {
                bestTarget = target;
                score = cur;
            }
        }
        if (score>0f) {
            return true;
        } else {
            return false;
        }
    }

    public float GetMPPercent() {
        return 100f * MP / MaxMP;
    }

    /// <summary>
    /// The coroutine is started by name, and only while the game is on and MP covers the scaled
    /// FireMP.
    /// </summary>
    public void FireBullet() {
        if (CSceneSingleton<CSoccerPitch>.Instance.GameOn) {
            if (_Weapon.FireMP * AttackMPRatio <= MP) {
                StartCoroutine("JobFireBullet");
            }
        }
    }

    // control

    void On_JoystickMove(MovingJoystick move)
    {
        if ( !IsStun () ) {
            Vector3 force = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
            float factor = 0.6f;
            // Blends 60 percent of the unit direction with 40 percent of the raw axis, so small
            // tilts still move briskly: a tilt of 0.5 gives 0.6 + 0.2 = 0.8.
            force = factor * force.normalized + (1f-factor) * force;
            force.y = 0f;
            _joystickForce = force;
        }
    }

    void On_JoystickMoveEnd(MovingJoystick move)
    {
        _joystickForce = Vector3.zero;
    }
    /// <summary>
    /// With the ball a charge always starts; without it the attack cooldown and MP must allow
    /// firing.
    /// </summary>
    public void On_Button1Down() {
        _button1Pressed = true;
        if (HasBall()) {
            StartCharge();
        } else if (CanAttack() && _Weapon.FireMP * AttackMPRatio <= MP) {
            StartCharge();
        }
    }
    public void On_Button1Up() {
        if (_button1Pressed) {
            // With the ball, release kicks forward with the charged power; without it, a charge
            // that actually started becomes a bullet volley.
            if (HasBall()) {
                ShootAuto(_t.forward, _shootPower);

                EndCharge();
            } else if (_charging) {
                FireBullet();

                EndCharge(false);
            }

            _button1Pressed = false;
        }
    }
    public void On_Button2Down() {
        _button2Pressed = true;
    }
    /// <summary>
    /// While the other team holds the ball, button 2 tackles; otherwise it dashes if tackling,
    /// dashing and the absence of a tackle in progress allow.
    /// </summary>
    public void On_Button2Up() {
        if (_button2Pressed) {
            if (OpponentTeam.HasBall()) {
                Tackle();
            } else if (CanTackle() && !IsTackle() && CanDash()) {
                Dash();
            }
        }

        _button2Pressed = false;
    }
    public void On_Button3Down() {
        _button3Pressed = true;
    }
    /// <summary>
    /// Jumping needs a preceding press, no tackle in progress and CanJump.
    /// </summary>
    public void On_Button3Up() {
        if (_button3Pressed && !IsTackle() && CanJump()) {
            Jump();
        }

        _button3Pressed = false;
    }

    /// <summary>
    /// Called through Invoke from Jump, after the jump animation has started.
    /// </summary>
    void jobJump() {
        _r.velocity += Vector3.up * CSceneSingleton<CSoccerBall>.Instance.JumpSpeed;
        CSingleton<CAudioMgr>.Instance.PlaySound(JumpSound, string.Empty, false, false);
    }

    /// <summary>
    /// Only from the ground (height at most 0.1). Velocity is zeroed now and the upward speed is
    /// added later by jobJump: 0.3 s later with the ball, 0.1 s without.
    /// </summary>
    public bool Jump() {
        if (_t.position.y > 0.1f) {
            return false;
        }

        // Each jump is counted in column 4 of the team's statistics.
        CPlayerSetting.Instance.Statics[Team.Index, 4]++;

        _jumpTime = Time.time;
        _anim.SetTrigger("Jump");
        
        if (HasBall()) {
            Invoke("jobJump", 0.3f);
        } else {
            Invoke("jobJump", 0.1f);
        }

        MP = Mathf.Clamp(MP - JumpShootMP, 0, MaxMP);
        _r.velocity = Vector3.zero;
        
        return true;
    }
   
    /// <summary>
    /// True unless the path to the target is blocked, i.e. GetDribbleScore does not return 0;
    /// isCalc and the score are not used.
    /// </summary>
    public bool CheckDribble(Vector3 target, bool isCalc) {
        float score = 0f;
        if (GetDribbleScore(target, out score) == 0) {
            return false;
        }
        return true;
    }
    
    public bool CheckRetreat(Vector3 target) {
        float score = 0f;
        if (GetRetreatScore(target, out score) == 0) {
            return false;
        }
        return true;
    }

    public Vector3 FindOccupy() {
        CRegion ball = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(CSceneSingleton<CSoccerBall>.Instance.Pos());
        CRegion my = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());

        // Columns run from sx up to, but not including, ex. For team A these are the five
        // columns from the ball's column toward higher X; for the other team, the five below it.
        // If the range is empty, e.g. the other team with the ball in column 0, Vector3.zero is
        // returned.
        int sx, ex;
        
        if (Team.TeamColor == CSoccerTeam.SoccerColor.A) { // right
            sx = Mathf.Clamp(ball.X, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
            ex = Mathf.Clamp(ball.X + 5, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
        } else {
            sx = Mathf.Clamp(ball.X - 5, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
            ex = Mathf.Clamp(ball.X, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
        }

        CRegion check;
        float score = float.MinValue;
        float value = 0f;
        Vector3 bestTarget = Vector3.zero;
        // Each region scores the sum of the squared distances from the non-goalkeeper opponents to
        // its centre, each capped at SqrtRegion(5); the emptiest region wins and the player's own
        // region is skipped.
        for (int x = sx; x < ex; x++) {
            for (int y = 0; y < CSceneSingleton<CSoccerPitch>.Instance.RegionZ; y++) {
                check = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x,y);
                if (check == my) {
                    continue;
                }
                
                value = 0f;
                foreach (CPlayerBase op in OpponentTeam.Players) {
                    if (op.Role == CPlayerRole.GoalKeeper) continue;

                    value += Mathf.Clamp((op.Pos() - check.Center).sqrMagnitude, 0f, CSingleton<CSoccerParam>.Instance.SqrtRegion(5f));
                }

                if (value > score) {
                    score = value;
                    bestTarget = check.Center;
                }
            }
        }
        return bestTarget;
    }
    public Vector3 FindSupport() {
        CRegion ball = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(CSceneSingleton<CSoccerBall>.Instance.Pos());
        CRegion my = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());

        int sx, ex;
        
        // Both teams scan from two columns below the ball's column to two above it, clamped to the
        // pitch.
        if (Team.TeamColor == CSoccerTeam.SoccerColor.A) { // right
            sx = Mathf.Clamp(ball.X - 2, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
            ex = Mathf.Clamp(ball.X + 3, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
        } else {
            sx = Mathf.Clamp(ball.X - 2, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
            ex = Mathf.Clamp(ball.X + 3, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX);
        }

        CRegion check;
        int i;
        float score = float.MinValue;
        float[] values = new float[3];
        Vector3 bestTarget = Vector3.zero;
        Vector3 ballPos = CSceneSingleton<CSoccerBall>.Instance.Pos();
        for (int x = sx; x < ex; x++) {
            for (int y = 0; y < CSceneSingleton<CSoccerPitch>.Instance.RegionZ; y++) {
                check = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x,y);
                if (check == my) {
                    continue;
                }
                
                for (i = 0; i < values.Length; i++) {
                    values[i] = 0f;
                }
                foreach (CPlayerBase op in OpponentTeam.Players) {
                    if (op.Role == CPlayerRole.GoalKeeper) continue;

                    // Three terms: distance from opponents (capped at SqrtRegion(3) each), a bonus
                    // that grows with the column index, and a penalty for being nearer or farther
                    // from the ball than SqrtRegion(5).
                    values[0] += Mathf.Clamp((check.Center - op.Pos()).sqrMagnitude, 0f, CSingleton<CSoccerParam>.Instance.SqrtRegion(3f));
                }
                values[1] += x * CSingleton<CSoccerParam>.Instance.SqrtRegion(1f);
                values[2] -= Mathf.Abs((ballPos - check.Center).sqrMagnitude - CSingleton<CSoccerParam>.Instance.SqrtRegion(5f));

                float sum = 0f;
                for (i = 0; i < values.Length; i++) {
                    sum += values[i];
                }

                if (sum > score) {
                    score = sum;
                    bestTarget = check.Center;
                }
            }
        }
        return bestTarget;
    }
    /// <summary>
    /// Returns the first region with no opponent threat in the sorted order, otherwise the
    /// best-scoring region with only a safe-distance warning, or null when all are blocked.
    /// </summary>
    public CRegion FindRetreatRegion() {
        CRegion sel = null;

        CRegion my = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());
        if (my == null) {
            return null;
        }
        
        int sx, ex, sy, ey;
        int diffX = 2;
        
        if (Team.TeamColor == CSoccerTeam.SoccerColor.A) { // right
            // Columns are limited to 0 through RegionX/2 inclusive. Team A looks from two
            // columns below its own to one above; the other team looks from one below to two
            // above.
            sx = Mathf.Clamp(my.X - diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX/2);
            ex = Mathf.Clamp(my.X + 1, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX/2);
        } else {
            sx = Mathf.Clamp(my.X - 1, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX/2);
            ex = Mathf.Clamp(my.X + diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX/2);
        }
        sy = 0;
        // Every row is scanned, and ex is inclusive here, unlike FindOccupy and FindSupport.
        ey = CSceneSingleton<CSoccerPitch>.Instance.RegionZ - 1;

        int x, y;
        List<CRegion> bestTargets = new List<CRegion>();
        for (x = sx; x <= ex; x++) {
            for (y = sy; y <= ey; y++) {
                if (x == my.X && y == my.Z) {
                    continue;
                }

                CRegion region = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x, y);

                // 이미 너무 방문한 영역은 제외
                if (GetRegionVisit(region.No) >= CSingleton<CSoccerParam>.Instance.MaxVisit) {
                    continue;
                }

                bestTargets.Add(CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x, y));
            }
        }

        // 위치로 먼저 정렬
        bestTargets.Sort((CRegion r1, CRegion r2) => {
            float value1 = (this.Pos() - r1.Center).sqrMagnitude ;
            float value2 = (this.Pos() - r2.Center).sqrMagnitude;

            if (value1 < value2) {
                return 1;
            } else if (value1 > value2) {
                return -1;
            }
            return 0;
        });

        int ret;
        float value = 0f;
        float score = float.MinValue;
        for (x = 0; x < bestTargets.Count; x++) {
            ret = GetRetreatScore(bestTargets[x].Center, out value);
            if (ret == 2) { // 다 지킴...
                return bestTargets[x];
            }
            if (ret == 0) {
                continue;
            }
                        
            if (score < value) {
                score = value;
                sel = bestTargets[x];
            }
        }

        if (sel != null) {
            return sel;
        }

        return null;
    }
    /// <summary>
    /// Returns 0 if a non-goalkeeper opponent is, or is about to be, within DangerDistanceSqrt of
    /// the target, 1 if one is within SafeDistanceSqrt, and 2 otherwise.
    /// </summary>
    public int GetRetreatScore(Vector3 target, out float score) {
        int i;
        int ret = 2;
        // The target takes the player's height so only horizontal distance counts.
        target = new Vector3(target.x, Pos().y, target.z);
        score = 0f;
        float sqrDist = 0f;
        foreach (CPlayerBase op in OpponentTeam.Players) {
            if (op.Role == CPlayerRole.GoalKeeper) continue;

            float minSqrDist = float.MaxValue;
            for (i = 0; i < 2; i++) {
                // Each opponent is checked at its position (i = 0) and at RetreatDistance ahead
                // along its facing (i = 1).
                Vector3 npos = op.Pos() + op.transform.forward.normalized * i * CSingleton<CSoccerParam>.Instance.RetreatDistance;

                sqrDist = (target - npos).sqrMagnitude;
                // 하나라도 닿을 수 있는 거리에 있으면 이동 불가
                if (sqrDist < CSingleton<CSoccerParam>.Instance.DangerDistanceSqrt) {
                    return 0;
                } 

                // 하나라도 보호 거리안에 들어올 수 있으면 회피
                if (sqrDist < CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt) {
                    ret = 1;
                }

                if (minSqrDist < sqrDist) {
                    // 멀어진다면 저 다음 가능성은 체크할 필요 없음
                    break;
                } 

                minSqrDist = sqrDist;
            }
            // Adds the distance of the last point checked, which for two points is the one ahead
            // of the opponent.
            score += sqrDist;
        }
        return ret;
    }

   
    /// <summary>
    /// Searches a window of three regions on each side, clamped to the pitch; shouldChange excludes
    /// the player's own region.
    /// </summary>
    public CRegion FindDribbleRegion(bool shouldChange) {
        CRegion sel = null;

        CRegion my = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());
        if (my == null) {
            return null;
        }
        
        int sx, ex, sy, ey;
        int diffX = 3;

        sx = Mathf.Clamp(my.X - diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX - 1);
        ex = Mathf.Clamp(my.X + diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionX - 1);
        sy = Mathf.Clamp(my.Z - diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionZ - 1);
        ey = Mathf.Clamp(my.Z + diffX, 0, CSceneSingleton<CSoccerPitch>.Instance.RegionZ - 1);

        int x, y;
        List<CRegion> bestTargets = new List<CRegion>();
        for (x = sx; x <= ex; x++) {
            for (y = sy; y <= ey; y++) {
                if (shouldChange && x == my.X && y == my.Z) {
                    continue;
                }

                CRegion region = CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x, y);

                // 이미 너무 방문한 영역은 제외
                if (GetRegionVisit(region.No) >= CSingleton<CSoccerParam>.Instance.MaxVisit) {
                    continue;
                }

                bestTargets.Add(CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x, y));
            }
        }

        // 위치로 먼저 정렬
        bestTargets.Sort((CRegion r1, CRegion r2) => {
            float value1 = (OpponentTeam.HomeGoal - r1.Center).sqrMagnitude + (this.Pos() - r1.Center).sqrMagnitude;
            float value2 = (OpponentTeam.HomeGoal - r2.Center).sqrMagnitude + (this.Pos() - r2.Center).sqrMagnitude;
            if (value1 > value2) { // 해당 방향에서 가장 가까운 위치
                return 1;
            } else if (value1 < value2) {
                return -1;
            }
            return 0;
        });

        int ret;
        float value = 0f;
        float score = float.MinValue;
        for (x = 0; x < bestTargets.Count; x++) {
            ret = GetDribbleScore(bestTargets[x].Center, out value);
            if (ret == 2) { // 다 지킴...
                return bestTargets[x];
            }
            if (ret == 0) {
                continue;
            }
                        
            if (score < value) {
                score = value;
                sel = bestTargets[x];
            }
        }

        if (sel != null) {
            return sel;
        }

        return null;
    }

    /// <summary>
    /// Like GetRetreatScore, but measures each opponent's distance to the dribble path from the
    /// player to the target rather than to the target alone.
    /// </summary>
    public int GetDribbleScore(Vector3 target, out float score) {
        int i;
        int ret = 2;
        Vector3 myPos = Pos();
        target = new Vector3(target.x, Pos().y, target.z);
        score = 0f;
        float sqrDist = 0f;
        int pointCount = 2;
        foreach (CPlayerBase op in OpponentTeam.Players) {
            pointCount = 2;
            // A goalkeeper is only checked at its current position; other opponents also at
            // DribbleDistance ahead.
            if (op.Role == CPlayerRole.GoalKeeper) {
                pointCount = 1;
            }
            float minSqrDist = float.MaxValue;
            for (i = 0; i < pointCount; i++) {
                Vector3 npos = op.Pos() + op.transform.forward.normalized * i * CSingleton<CSoccerParam>.Instance.DribbleDistance;

                sqrDist = TalsaVan.GUtil.PointToSegmentSqrt(myPos, target, npos);
                // 하나라도 닿을 수 있는 거리에 있으면 이동 불가
                if (sqrDist < CSingleton<CSoccerParam>.Instance.DangerDistanceSqrt) {
                    return 0;
                } 

                // 하나라도 보호 거리안에 들어올 수 있으면 회피
                if (sqrDist < CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt) {
                    ret = 1;
                }

                if (minSqrDist < sqrDist) {
                    // 멀어진다면 저 다음 가능성은 체크할 필요 없음
                    break;
                } 

                minSqrDist = sqrDist;
            }
            score += sqrDist;
        }
        return ret;
    }

    public CRegion FindPassRegion(bool shouldChange) {
        CRegion sel = null;

        CRegion my = CSceneSingleton<CSoccerPitch>.Instance.FindRegion(Pos());
        if (my == null) {
            return null;
        }
        
        int sx, ex, sy, ey;

        // Columns are fixed by the middle of the pitch, not by the player: with RegionX 10, team A
        // scans 5 to 8 and the other team 2 to 5.
        if (Team.TeamColor == CSoccerTeam.SoccerColor.A) { // right
            // Team A scans four columns starting at the middle column toward higher X; the other
            // team scans the four ending at it. Every row is included.
            sx = CSceneSingleton<CSoccerPitch>.Instance.RegionX / 2;
            ex = CSceneSingleton<CSoccerPitch>.Instance.RegionX / 2 + 3;
        } else {
            sx = CSceneSingleton<CSoccerPitch>.Instance.RegionX / 2 - 3;
            ex = CSceneSingleton<CSoccerPitch>.Instance.RegionX / 2;
        }

        sy = 0;
        ey = CSceneSingleton<CSoccerPitch>.Instance.RegionZ - 1;

        int x, y;
        List<CRegion> bestTargets = new List<CRegion>();
        for (x = sx; x <= ex; x++) {
            for (y = sy; y <= ey; y++) {
                if (shouldChange && x == my.X && y == my.Z) {
                    continue;
                }

                bestTargets.Add(CSceneSingleton<CSoccerPitch>.Instance.GetRegion(x, y));
            }
        }

        // Sorted farthest-first from the team's player at index 0.
        bestTargets.Sort((CRegion r1, CRegion r2) => {
            float value1 = ( Team.Players[0].Pos() - r1.Center).sqrMagnitude ;
            float value2 = ( Team.Players[0].Pos() - r2.Center).sqrMagnitude;

            if (value1 < value2) {
                return 1;
            } else if (value1 > value2) {
                return -1;
            }
            return 0;
        });

        int ret;
        float value = 0f;
        float score = float.MinValue;
        for (x = 0; x < bestTargets.Count; x++) {
            ret = GetPassScore(bestTargets[x].Center, out value);
            if (ret == 2) { // 다 지킴...
                return bestTargets[x];
            }
            if (ret == 0) {
                continue;
            }
                        
            if (score < value) {
                score = value;
                sel = bestTargets[x];
            }
        }

        if (sel != null) {
            return sel;
        }

        return null;
    }
    /// <summary>
    /// Each opponent, goalkeeper included, is checked only at its current position against the pass
    /// line. The result is never 0: 1 if any opponent is within SafeDistanceSqrt, otherwise 2.
    /// </summary>
    public int GetPassScore(Vector3 target, out float score) {
        int i;
        int ret = 2;
        Vector3 myPos = Pos();
        target = new Vector3(target.x, Pos().y, target.z);
        score = 0f;
        float sqrDist = 0f;
        foreach (CPlayerBase op in OpponentTeam.Players) {
            float minSqrDist = float.MaxValue;
            for (i = 0; i < 1; i++) {
                Vector3 npos = op.Pos() + op.transform.forward.normalized * i * CSingleton<CSoccerParam>.Instance.DribbleDistance;

                sqrDist = TalsaVan.GUtil.PointToSegmentSqrt(myPos, target, npos);

                // 하나라도 패스 가능영역안에 들어올 수 있으면 제외
                if (sqrDist < CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt) {
                    ret = 1;
                }

                if (minSqrDist < sqrDist) {
                    // 멀어진다면 저 다음 가능성은 체크할 필요 없음
                    break;
                } 

                minSqrDist = sqrDist;
            }
            score += sqrDist;
        }
        return ret;
    }

    /// <summary>
    /// Carrying an attached bullet lowers RotatePenalty to 0.3; detaching restores 1 and stops the
    /// looping fire animation.
    /// </summary>
    public void OnBulletAttached() {
        _isBulletAttached = true;
        RotatePenalty = 0.3f;
    }
    public void OnBulletDetached() {
        _isBulletAttached = false;
        RotatePenalty = 1.0f;

        EndFireAnimation();
    }

    /// <summary>
    /// After a kick the individual state is cleared, so the stored team state takes over again.
    /// </summary>
    protected override void EndKickJob() {
        base.EndKickJob();
        SetIndividualState(CNoneField.Instance);
    }

    public bool NeedPass() {
        // if ok -> 패스 대상이 있는지 찾음
        if (FindPassTarget() == null) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// A teammate is picked only if their value beats this player's own safe score, both divided by
    /// the team size times SafeDistanceSqrt.
    /// </summary>
    public CPlayerBase FindPassTarget() {
        // 이미 저장된 Team 정보에서 대상을 찾음...
        float normalDist = Team.Players.Length * CSingleton<CSoccerParam>.Instance.SafeDistanceSqrt;
        float threshold = GetSafeScore() / normalDist;
        float maxValue = float.MinValue;
        float value;

        CPlayerBase target = null;
        foreach(CPlayerBase player in Team.Players) {
            value = 0f;

            if (player == this || player.Role == CPlayerRole.GoalKeeper) {
                continue;
            }

            // 공 자체를 멀리 차야함. 나보다 뒤에 있는 사람에게 공을 차지 않도록 함
            float angle = Vector3.Angle(_t.forward, player.transform.position - _t.position);
            if (angle > 90f) {
                continue;
            }
            // 공이 내 반대 방향으로 오면 안됨
            angle = Vector3.Angle(player.transform.forward, player.Pos() - _t.position);
            if (angle < 45f) {
                continue;
            }

            foreach (CPlayerBase op in OpponentTeam.Players) {
                // Any opponent within SqrtRegion(1) of the pass line rules the teammate out.
                float dist = TalsaVan.GUtil.PointToSegmentSqrt(_t.position, player.Pos(), op.Pos());
                if (dist < CSingleton<CSoccerParam>.Instance.SqrtRegion(1f)) {
                    value = -1f;
                    break;
                }
            }
            if (value < 0f) {
                continue;
            }

            // Adds a bonus for the time the ball has been held, clamped to 1..10 s: 5 s gives (5 -
            // 3) / 20 = 0.1, ranging from -0.1 to 0.35.
            value += (Mathf.Clamp(BallTimeElapsed(), 1f, 10f) - 3f) / 20f;
            value += player.GetSafeScore() / normalDist;
            if (value > threshold && value > maxValue) {
                maxValue = value;
                target = player;
            }
        }

        return target;
    }

    #region Region Visitor
    /// <summary>
    /// The first visit creates the record; each visit adds VisitIncrease.
    /// </summary>
    public void IncRegionVisit(CRegion region) {
        if (_regionVisits.ContainsKey(region.No)) {
            _regionVisits[region.No].count += CSingleton<CSoccerParam>.Instance.VisitIncrease;
        } else {
            _regionVisits[region.No] = new VisitInfo();
            _regionVisits[region.No].count = CSingleton<CSoccerParam>.Instance.VisitIncrease;
            _regionVisits[region.No].x = region.X; // for debug....
            _regionVisits[region.No].z = region.Z; // for debug....
        }
    }
    /// <summary>
    /// Lowers every count by one and drops records that reach zero. Keys are copied first because
    /// removing from a dictionary while enumerating it throws.
    /// </summary>
    public void DecAllRegionVisit() {
        List<int> keys = new List<int>(_regionVisits.Keys);
        foreach (int key in keys) {
            _regionVisits[key].count = Mathf.Max(0, _regionVisits[key].count - 1);
            if (_regionVisits[key].count == 0) {
                _regionVisits.Remove(key);
            }
        }
    }
    public int GetRegionVisit(int regionNo) {
        if (_regionVisits.ContainsKey(regionNo)) {
            return _regionVisits[regionNo].count;
        }
        return 0;
    }
    #endregion

    #region Attack + Tackle

    /// <summary>
    /// A bullet-layer object with another tag stuns this player during play, unless it is already
    /// stunned; the bullet's parent object is passed on.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Bullet") {
            if (CSceneSingleton<CSoccerPitch>.Instance.GameOn && other.gameObject.tag != gameObject.tag && !IsStun()) {
                SetStunOn(other.gameObject.transform.parent.gameObject);
                OnAttacked();
            } 
        } 
    }

    /// <summary>
    /// The base class decides whether the stun takes effect; only then does the player switch to
    /// CStun and drop any charge.
    /// </summary>
    public override void SetStunOn(GameObject bulletObject)
    {
        base.SetStunOn(bulletObject);
        if (!IsStun()) return;

        SetIndividualState(CStun.Instance);
        EndCharge();
    }
    /// <summary>
    /// Clearing the individual state hands control back to the team state.
    /// </summary>
    public override void SetStunOff()
    {
        base.SetStunOff();

        SetIndividualState(CNoneField.Instance);
    }

    /// <summary>
    /// Spawns the hit effect from its pool and returns it after 5 seconds.
    /// </summary>
    public void OnAttacked() {
        CParticleObject fx = FxPlayerAttacked.Spawn(_t.position);
        fx.Play();
        fx.ReserveRecycle(5f);
    }

    public bool DoAttack (CPlayerBase target) {
        if (target == null) return false;
        
        if (target.Role == CPlayerRole.GoalKeeper)  return false; // 골키퍼에게는 사격을 하지 않음

        if (CanAttack() && _Weapon.AIFireMP <= MP) {
            // Aims at where the target will be a second later (position plus velocity) and fires
            // only if that lies within AttackAngle of the player's facing.
            Vector3 dir = target.Pos () + target.rigidbody.velocity - this.Pos ();
            float angle = Vector3.Angle (dir, base.transform.forward);
            if (angle < _Weapon.AttackAngle) {
                FireBullet ();
                return true;
            }
        }
        return false;
    }

    public bool DoTackle (CPlayerBase target) {
        if (target == null) return false;
        
        if (target.Role == CPlayerRole.GoalKeeper)  return false; // 골키퍼에게는 태클을 하지 않음

        CSoccerBall ball = CSceneSingleton<CSoccerBall>.Instance;
        if (CanTackle ()) {
            float sqrDist = (this.Pos () - ball.Pos ()).sqrMagnitude;
            float angle;
            // Predicts the ball half a second ahead and tackles only if that point is within 10
            // degrees of the facing on the ground plane and the ball is within TackleRangeSqrt.
            Vector2 forward = GUtil.GetVector2 (ball.Pos () + ball.rigidbody.velocity*0.5f - this.Pos ());
            angle = Vector2.Angle (forward, GUtil.GetVector2 (base.transform.forward));
            if (angle < 10f && sqrDist < CSingleton<CSoccerParam>.Instance.TackleRangeSqrt) {
                Tackle (); 
                return true;
            }
        }
        return false;
    }
    
    #endregion
}
