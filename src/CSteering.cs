/*
 * Computes a player's steering force from one active behavior. SumForces runs that behavior, adds
 * any HumanForce and caps the total at Player.SpeedForce. Arrive also caps the rigidbody's
 * velocity as a side effect, and Interpose picks a point on a segment and arrives at it.
 */
using UnityEngine;

public class CSteering
{
    #region enum
    //the steering behaviors
    public enum BehaviorType
    {
        /// <summary>
        /// Values are distinct bits, but FlagOn stores a single value and SumForces matches exact
        /// values, so a combined mask yields no behavior force.
        /// </summary>
        none = 0x00000,
        seek = 0x00001,
        arrive = 0x00002,
        separation = 0x00004,
        pursuit = 0x00008,
        interpose = 0x00010,
    };
    #endregion

    #region Variables
    //set if the player is steering a human player
    public Vector3 HumanForce = Vector3.zero;
   
    //binary flags to indicate whether or not a behavior should be active
    private BehaviorType _flag;
    /// <summary>
    /// When true, InterposeDist is a fraction of the A-B distance; when false, it is a distance in
    /// world units.
    /// </summary>
    public bool IsInterposeRatio;
    private Transform _ballTransform;
    #endregion

    #region Properties
    public CPlayerBase Player { get; set; }
    public Vector3 Target { get; set; }
    public Vector3 TargetA { get; set; }
    public Vector3 TargetB { get; set; }
    public float InterposeDist { get; set; }
    #endregion

    #region Function
    public void SetBallTransform(Transform ballTransform)
    {
        _ballTransform = ballTransform;
    }

    public bool On(BehaviorType type)
    {
        // Bit test against the current flag; On(none) is true for any flag because the mask is
        // zero.
        return (_flag & type) == type;
    }

    //calculates the steering force of the active behavior
    public Vector3 SumForces()
    {
        Vector3 steeringForce = Vector3.zero; //which is added to by the update methods of each steering behavior

        switch(_flag)
        {
            case BehaviorType.seek:
                steeringForce = Seek(Target);
                break;
            case BehaviorType.arrive:
                steeringForce = Arrive(Target);
                break;
            case BehaviorType.separation:
                steeringForce = Separation();
                break;
            case BehaviorType.pursuit:
                steeringForce = Pursuit();
                break;
            case BehaviorType.interpose:
                steeringForce = Interpose(TargetA, TargetB, InterposeDist);
                break;
        }

        steeringForce += HumanForce;

        // Caps the length at SpeedForce: with SpeedForce 5, a force of (6,0,8), length 10, becomes
        // (3,0,4).
        if (steeringForce.sqrMagnitude > Player.SpeedForce * Player.SpeedForce)
        {
            steeringForce = Vector3.ClampMagnitude(steeringForce, Player.SpeedForce);
        }

        return steeringForce;
    }

    //switch the specified behavior on
    public void FlagOn(BehaviorType flagType)
    {
        _flag = flagType;
    }

    //switch the specified behavior off
    public void FlagOff(BehaviorType flagType)
    {
        // Resets to none, whichever type is passed.
        _flag = BehaviorType.none;
    }
    #endregion

    #region Behaviors
    private Vector3 Seek(Vector3 target)
    {
        // y is zeroed so the force stays horizontal; a target at the player's position normalizes
        // to a zero force.
        Vector3 seekForce = new Vector3(target.x - Player.Pos().x, 0, target.z - Player.Pos().z);
        seekForce = seekForce.normalized * Player.SpeedForce;

        return seekForce;
    }

    private Vector3 Arrive(Vector3 target)
    {
        Vector3 seekForce = (target - Player.Pos()).normalized * Player.SpeedForce;

        Vector3 diff = target - Player.Pos();
        diff = new Vector3(diff.x, 0, diff.z);
        // coeff grows with the horizontal squared distance: if ArriveDecreaseDisSqrt were 4, a
        // player 1 unit away gets 0.25, and anything 2 or more units away gets 1.
        float coeff = Mathf.Clamp01(diff.sqrMagnitude / CSingleton<CSoccerParam>.Instance.ArriveDecreaseDisSqrt);
        if (!Player.IsStun())
        {
            // Caps the actual velocity at coeff times max speed, so speed falls to zero at the
            // target; skipped while stunned.
            Player.rigidbody.velocity = Vector3.ClampMagnitude(Player.rigidbody.velocity, Player.GetMaxSpeed() * coeff);
        }
        return seekForce * coeff;
    }

    private Vector3 Pursuit()
    {
        // SetBallTransform must have been called first; the force heads for the ball's current
        // position on the ground plane.
        Vector3 targetForce = new Vector3(_ballTransform.position.x - Player.Pos().x, 0, _ballTransform.position.z - Player.Pos().z);
        targetForce = targetForce.normalized * Player.SpeedForce;

        return targetForce;
    }

    private Vector3 Separation()
    {
        return Vector3.zero;
    }

    private Vector3 Interpose(Vector3 a, Vector3 b, float DistFromA)
    {
        Vector3 vecTarget;

        if (IsInterposeRatio)
        {
            // normalized times magnitude equals b - a, so a=(0,0,0), b=(10,0,0) and DistFromA 0.3
            // give (3,0,0); outside ratio mode the point is (0.3,0,0).
            vecTarget = a + (b - a).normalized * DistFromA * (b - a).magnitude;
        }
        else
        {
            vecTarget = a + (b - a).normalized * DistFromA;
        }

        vecTarget = new Vector3(vecTarget.x, 0, vecTarget.z);
        // Target is overwritten with the interpose point as a side effect.
        Target = vecTarget;
        //calcuate the steering force
        return Arrive(vecTarget);
    }

    public void FindNeighbours()
    {
    }
    #endregion
}
