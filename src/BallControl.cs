/// <summary>
/// Where a player holds the ball it owns.
/// </summary>
public enum BallControl
{
	None,
	Dribble,
	Catch,
	Place,
	Throw,
	Jump,
}
