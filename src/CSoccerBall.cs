/*
 * Drives the match ball. Each frame it clamps the ball to the pitch while a player holds it. While
 * the game is on, it lifts a sunken ball and, once the ball has left the field outside both goal
 * boxes, schedules a return to centre. Collisions play a sound chosen by layer.
 */
using UnityEngine;

public class CSoccerBall : CSceneSingleton<CSoccerBall> {	
	private const int WallLayer = 18;
	private const int PostLayer = 20;
	private const int TeamALayer = 10;
	private const int TeamBLayer = 11;

	protected Transform _t;
    protected Rigidbody _r;

	public Vector3 OldPos { get; set; }

	protected GameObject _trailer;
	public GameObject FxTrail;

	public BoxCollider[] GoalBoxCollider = new BoxCollider[2];

	public AudioClip FenceSound;
	public AudioClip PlayerSound;
	public AudioClip PostSound;

	public float JumpSpeed;

	private void Reset() {
		transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		JumpSpeed = 25;
	}

	private void Start() {
		_t = transform;
		_r = rigidbody;

		// Half extents, since clamping and the out-of-field test are symmetric around the origin.
		_fieldSize.x = CSoccerPitch.FieldWidth * 0.5f;
		_fieldSize.z = CSoccerPitch.FieldHeight * 0.5f;

		_bounds = collider.bounds;
	}
	
	private Vector3 _fieldSize;
	private Bounds _bounds;

	private void Update() {
		if(CSceneSingleton<CSoccerPitch>.Instance.BallPlayer != null) {
			SetBoundBall();
		}

		if(CSceneSingleton<CSoccerPitch>.Instance.GameOn == false) {
			return;
		}

		Vector3 pos = Pos();

		if(pos.y < 0) {
			// The ball is lifted to just over half its scale, e.g. scale 0.6 gives y 0.306.
			pos.y = _t.lossyScale.y * 0.51f;
			_t.position = pos;
		}

		if(Mathf.Abs(Pos().x) > _fieldSize.x + _t.lossyScale.x * 0.5f || Mathf.Abs(Pos().z) > _fieldSize.z + _t.lossyScale.z * 0.5f) {
			// Skipped while a reset is pending, so repeated frames outside the field do not queue
			// more resets.
			if(IsInvoking("resetPosition") == false) {
				int i = 0;

				// Bounds are refreshed because the ball has moved since Start cached them.
				_bounds = collider.bounds;

				for(; i < 2; i++) {
					BoxCollider boxCollider = GoalBoxCollider[i];

					if(boxCollider.bounds.Intersects(_bounds)) {
						break;
					}
				}

				// i reaches 2 only when neither goal box overlaps the ball, so a ball inside a
				// goal is not reset.
				if(i == 2) {
					Invoke("resetPosition", 1.5f);	
				}
			}
		}
	}

    public void SetBoundBall() {
        Vector3 tPos = _t.position;
        tPos.x = Mathf.Clamp(tPos.x, -_fieldSize.x, _fieldSize.x);
        tPos.z = Mathf.Clamp(tPos.z, -_fieldSize.z, _fieldSize.z);
        _t.position = tPos;
    }

	private void resetPosition() {		//필드 밖에 있으면 원래 위치로 돌아오도록
		if(CSceneSingleton<CSoccerPitch>.Instance.GameOn == false) {
			return;
		}

		// Velocity is cleared only on a non-kinematic body.
		if(_r.isKinematic == false) {
			_r.velocity = Vector3.zero;
		}

		_t.position = new Vector3(0, 5, 0);
	}

    public void Kick(Vector3 force) {
        _r.velocity =  force;
    }

    public void Trap() {
        rigidbody.velocity = Vector3.zero;
    }

    public Vector3 Pos() {
        return _t.position;
    }

    void PlaceAtPosition(Vector3 newPos) {
        _t.position = newPos;
        Trap();
    }

	void OnCollisionEnter(Collision collision) {
		switch(collision.gameObject.layer) {
			case WallLayer:
				CSingleton<CAudioMgr>.Instance.PlaySound(FenceSound);
				break;

			case PostLayer:
				CSingleton<CAudioMgr>.Instance.PlaySound(PostSound);
				break;

			case TeamALayer:
			case TeamBLayer:
				CSingleton<CAudioMgr>.Instance.PlaySound(PlayerSound);
				break;
		}
	}
}
