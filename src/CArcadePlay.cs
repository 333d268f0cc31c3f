/// <summary>
/// Data holder pairing a nation string with two ints, ClearLeague and ClearStageNo.
/// </summary>
public class CArcadePlay
{
	public string nation;
	public int ClearLeague;
	public int ClearStageNo;

	public CArcadePlay()
	{

	}
}
