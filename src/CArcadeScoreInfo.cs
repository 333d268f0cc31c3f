/// <summary>
/// Data holder for one arcade stage result: a nation, league, stage number, two scores and a star
/// count, all public and mutable.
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

	public CArcadeScoreInfo(string nation, int league, int stageNo, int scoreA, int scoreB, int star)
	{
		this.nation = nation;
		this.league = league;
		this.stageNo = stageNo;
		this.scoreA = scoreA;
		this.scoreB = scoreB;
		this.star = star;
	}
}
