using UnityEngine;

public class CSoccerParam : CSingleton<CSoccerParam> {
	public float InterposeDist = 1.5f;			          //가까이 있는 공과의 거리
	public float DecreaseWithBall = 0.7f;		          //공이랑의 거리

	public float GoalKeeperMinPassDist = 3.0f;            //마지막 안전한 패스할 수 있는 거리
	public float PassThreatRadius = 3.0f;                 //안전한 공간의 거리

	public float MaxDribbleForce = 20.0f;
	public float MinPassDict = 10.0f;
	public float ArriveDecreaseDisSqrt = 0.5f;	//도착후 초병후 해야 할 거리
	public float MaxElapsedShootTime   = 7;     //최대 슛 대기 시간

	public float HaveBallDisSqrt;
	public float HaveBallSpeed;   //공을 가짐
	public float BulletRangeSqrt = 2;            //볼이 있는 hysteresis
	// 【 Dribble 계산 】
	public float DangerDistance;		//여기 안에 다른 상대가 있으면 슛! S_INFIELD에서 사용
	public int	DribbleMaxStep		= 3;					// 드리블 최대 반복회수
	public float DribbleDistance;	//드리블의 상대 좌표 거리

	public float	MaxDribbleStayTime	= 2.0f;					// 한 곳에서의 최대 드리블 체공 시간
	public float	MaxShootDistance;	//슛의 상대 좌표 최대 거리
	public float	BestShootDistance;	//슛의 상대 좌표 최단 거리
	public float	ShootBlockDistance;				// 슛을 막는 수비수의 판단 거리 

	public float	SafeShootSqrt;					// 안전한 슛을 위한 라인과의 거리차이 
	public float	SafeDistanceSqrt;				// 상대로부터의 안전 거리 
	public float	DangerDistanceSqrt;					// 상대로부터 위험 거리 
	public float	MaxPassDistanceSqrt;			// 패스 최대거리 
	public int VisitIncrease     = 5;	            //방분 받을 때마다 증가 값
	public int MaxVisit          = 2;	            //최대 방문 함수
//　※Falling쪽의　KeyValue
	public float	ShootTime			= 0.15f;			//슛 하고 나서 움직이지 못하도록하기 위한 일시정지 시간
	public float	RetreatDistance;				// 물러서는 거리 
	public float KeeperMoveDistance  = 0.5f;	    //킼퍼 가까이 있다.
	public float KeeperJumpBallSpeed = 2;
	public float KeeperThrowTime     = 1.5f;     //골키퍼가 던지는 시간
	public float KeeperPassTime      = 1.0f;
	public float KeeperRangeSqrt;		
	public float TackleRangeSqrt;
	public float BallFalling = 2;
	
	public float JumpTime      = 0.05f; //점프하고 나서 일시정지
	public float JumpBallSpeed = 20;     //점프해서 있는 공과의 속도 비교	
	public float[] JumpStartTime = { 0.03f, 0.03f, 0.05f};
	public float[] JumpPeakTime  = { 0.2f, 0.2f, 0.3f};
	public float MaxJumpSpeed    = 30;                      //속력이 허락하는 최대치

//※Occupy PlayState KeyValue
	public float SuddenDeathTime = 2;
	public float StatePrepareTime = 3; //킥오프 준비시간
//※Occupy GameState KeyValue
	public float GoalPauseTime = 1.5f;
	public float GoalCeremonyTime = 5; //세레모니에 걸리는 시간

	private float 	sqrtRegion;

	void Start () {

	}

	void Update () {
	}

	/// <summary>
	/// Must run after the pitch has its region sizes; until then the derived fields hold 0 or their
	/// defaults.
	/// </summary>
	public void SetupParameter() {
		// Average of region width and height, e.g. 8 and 12 give 10.
		sqrtRegion = (CSceneSingleton<CSoccerPitch>.Instance.RegionWidth + CSceneSingleton<CSoccerPitch>.Instance.RegionHeight) * 0.5f;

		// Squared distance; with sqrtRegion 10, SqrtRegion(0.5) = 25.
		HaveBallDisSqrt		= SqrtRegion(0.5f);
		// Root of the squared value, so a plain distance: 5 with sqrtRegion 10.
		DribbleDistance		= Mathf.Sqrt(SqrtRegion(0.5f));

		SafeDistanceSqrt   = SqrtRegion(1.5f);
		DangerDistanceSqrt	= SqrtRegion(0.7f);
		MaxPassDistanceSqrt	= SqrtRegion(8);
		MaxShootDistance = Sqrt(CSceneSingleton<CSoccerPitch>.Instance.RegionX * sqrtRegion * 0.4f);			//슛팅 가능 거리
		// Sqrt(20) with sqrtRegion 10 gives 800.
		BestShootDistance = Sqrt(2 * sqrtRegion);	//가장 좋은 슈팅 거리
		ShootBlockDistance	= SqrtRegion(0.5f);
		SafeShootSqrt		= SqrtRegion(0.8f);
		RetreatDistance		= Mathf.Sqrt(SqrtRegion(1.5f));

		HaveBallSpeed					= 250;										//가지고 있는 타당성
		// Sqrt(4) gives 32.
		TackleRangeSqrt				= Sqrt(4f);						//어느 거리에 있으면 잡는지

		// A plain distance, not squared: a tenth of the field width.
		DangerDistance   = CSoccerPitch.FieldWidth * 0.1f;	//여기 안에 다른 상대가 있으면 슛! S_INFIELD에서 사용
	}
	
	/// <summary>
	/// Returns twice the square, the squared length of a (v, 0, v) vector; v = 3 gives 18.
	/// </summary>
	public float Sqrt(float value)	{
		return value * value + value * value;
	}

	/// <summary>
	/// Squared length of multi region sizes: (multi × sqrtRegion)².
	/// </summary>
	public float SqrtRegion(float multi) {
		return multi * sqrtRegion * multi * sqrtRegion;
	}
}
