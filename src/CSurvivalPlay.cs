/// <summary>
/// Data holder pairing a nation string with a BestRound count.
/// </summary>
public class CSurvivalPlay
{
	public string nation;
	public int BestRound;

	public CSurvivalPlay()
	{

	}
}
