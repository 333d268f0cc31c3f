/// <summary>
/// One arcade stage result for a nation; the parameterless constructor leaves every field at its
/// default.
/// </summary>
public class CArcadeScoreInfo
{
	public string nation;
	public int league;
	public int stageNo;
	public int scoreA;
	public int scoreB;
	public int star;

	public CArcadeScoreInfo()
	{

	}

	public CArcadeScoreInfo(string nation1, int league1, int stageNo1, int score1, int score2, int star1)
	{
		nation = nation1;
		league = league1;
		stageNo = stageNo1;
		scoreA = score1;
		scoreB = score2;
		star = star1;
	}
}
