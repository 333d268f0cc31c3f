using UnityEngine;

/// <summary>
/// The keeper: tends its goal, answers shots with a run or a jump, and holds a won ball in its
/// hands until it puts it back in play.
/// </summary>
public class CGoalKeeper : CPlayerBase {
    const float Gravity = 9.81f;

    CGoalKeeperStateMachine _stateMachine;

    /// <summary>
    /// Slot 0 holds the team state and slot 1 the individual state. CNoneKeeper in slot 1 means
    /// there is no individual override.
    /// </summary>
    CState<CGoalKeeper>[] States = new CState<CGoalKeeper>[] {CNoneKeeper.Instance,
                                                                CNoneKeeper.Instance};

    public CGoalKeeperStateMachine GetFSM() {return _stateMachine;}
    /// <summary>
    /// Time.time at which the ball reaches the contact point of the last MoveToCatch or JumpToCatch.
    /// </summary>
    public float CatchTime { get; private set; }
    /// <summary>
    /// The contact point of the last JumpToCatch.
    /// </summary>
    public Vector3 CatchPos { get; private set; }

    public override string GetStateName() {
        return GetFSM().CurrentState.ToString();
    }

    protected override void Awake() {
        base.Awake();

        Role = CPlayerRole.GoalKeeper;
        _stateMachine = gameObject.AddComponent<CGoalKeeperStateMachine>();
    }
    protected override void Start() {
        base.Start();

        _stateMachine.Init(this);
        _stateMachine.CurrentState = null;
    }

    /// <summary>
    /// The keeper holds a won ball in its hands; the catch stops the ball.
    /// </summary>
    public override void OnHaveBallChange(bool isGet) {
        base.OnHaveBallChange(isGet);

        if (isGet) {
            _ballControl = BallControl.Catch;
            _ball.Trap();
        } else {
            // The speed cap loses the holding factor with the ball.
            ChangeMaxSpeed(1f);
        }
    }

    /// <summary>
    /// A new team state takes effect at once only when no individual state is set.
    /// </summary>
    public void SetTeamState(CState<CGoalKeeper> state) {
        States[0] = state;
        if (States[1] == CNoneKeeper.Instance) {
            GetFSM().ChangeState(States[0]);
        }
    }
    /// <summary>
    /// Any individual state other than CNoneKeeper overrides the team state. Passing CNoneKeeper
    /// returns the machine to the team state.
    /// </summary>
    public void SetIndividualState(CState<CGoalKeeper> state) {
        States[1] = state;
        if (States[1] == CNoneKeeper.Instance) {
            GetFSM().ChangeState(States[0]);
        } else {
            GetFSM().ChangeState(States[1]);
        }
    }

    protected override void EndKickJob() {
        base.EndKickJob();
        // Clears the individual override so the team state resumes after putting the ball back.
        SetIndividualState(CNoneKeeper.Instance);
    }

    /// <summary>
    /// Follows the kicked ball step by step (gravity, the ball's drag, resting on the ground) to
    /// where it passes the keeper, or the goal line when the keeper is not in front of it.
    /// Returns 0 when the ball misses the goal box or cannot be reached, 1 when running gets
    /// there in time with the ball at most BallFalling high, and 2 when it takes a jump: a high
    /// ball, or a dive reaching up to KeeperJumpBallSpeed times the run within KeeperRangeSqrt.
    /// </summary>
    public int NeedCatchBall(Vector3 ballPos, Vector3 kickForce, out float contactSec, out Vector3 contactPos) {
        contactSec = 0f;
        contactPos = ballPos;

        float goalX = Team.HomeGoal.x;
        float side = Mathf.Sign(goalX - ballPos.x);
        if (kickForce.x * side <= 0f) return 0;

        // The keeper meets the ball at its own x while it stands between the ball and the line.
        float catchX = goalX;
        if ((Pos().x - ballPos.x) * side > 0f && (goalX - Pos().x) * side > 0f) {
            catchX = Pos().x;
        }

        float dt = Time.fixedDeltaTime;
        float drag = _ball.rigidbody.drag;
        float radius = _ball.transform.lossyScale.y * 0.5f;
        // A goal is the ball's bounds touching the goal box behind the line, as the pitch counts it.
        Bounds box = _ball.GoalBoxCollider[Team.Index].bounds;
        Bounds bounds = _ball.collider.bounds;
        Vector3 p = ballPos;
        Vector3 v = kickForce;
        float t = 0f;
        bool met = false;
        bool scores = false;
        while (!scores) {
            // A ball that has passed the goal box, or is still short of it after three seconds, is
            // no shot.
            if (t > 3f || (p.x - box.center.x) * side > box.extents.x) return 0;

            v.y -= Gravity * dt;
            v *= 1f - drag * dt;
            p += v * dt;
            if (p.y < radius) {
                p.y = radius;
                v.y = 0f;
            }
            t += dt;
            bounds.center = p;
            scores = box.Intersects(bounds);

            // The keeper meets the ball where it passes, or where it would score first.
            if (!met && (scores || (catchX - p.x) * side <= 0f)) {
                met = true;
                contactSec = t;
                contactPos = p;
            }
        }

        CSoccerParam param = CSingleton<CSoccerParam>.Instance;
        Vector3 diff = contactPos - Pos();
        diff.y = 0f;
        float dist = diff.magnitude;
        float run = param.KeeperMoveDistance + GetMaxSpeed() * contactSec;
        if (contactPos.y <= param.BallFalling && dist <= run) return 1;

        // Jump kinds by contact height: up to BallFalling, up to twice that, higher.
        int kind = Mathf.Clamp((int)(contactPos.y / param.BallFalling), 0, 2);
        if (contactSec < param.JumpStartTime[kind] + param.JumpPeakTime[kind]) return 0;
        if (diff.sqrMagnitude > param.KeeperRangeSqrt || dist > run * param.KeeperJumpBallSpeed) return 0;

        return 2;
    }

    public void MoveToCatch(float sec, Vector3 pos) {
        CatchTime = Time.time + sec;
        StartArrive(new Vector3(pos.x, 0f, pos.z));
        LookAt = pos;
    }

    /// <summary>
    /// Leaves the ground at once on a throw that brings the hands to pos after sec, the speed at
    /// most MaxJumpSpeed. CCatchBallJump, set right after, faces pos and raises the speed cap.
    /// </summary>
    public void JumpToCatch(float sec, Vector3 pos) {
        CatchTime = Time.time + sec;
        CatchPos = pos;
        StopAll();

        float handHeight = (Hands[0].position.y + Hands[1].position.y) * 0.5f - Pos().y;
        Vector3 target = new Vector3(pos.x, Mathf.Max(0f, pos.y - handHeight), pos.z);
        Vector3 velocity = (target - Pos()) / sec;
        velocity.y += 0.5f * Gravity * sec;

        _r.velocity = Vector3.ClampMagnitude(velocity, CSingleton<CSoccerParam>.Instance.MaxJumpSpeed);
    }
}
