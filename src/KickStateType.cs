/// <summary>
/// READY can kick, DOING is in the backswing, CAN_RUN has kicked and waits for EndKickJob.
/// </summary>
public enum KickStateType
{
	READY,
	DOING,
	CAN_RUN,
}
