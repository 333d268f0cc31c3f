/// <summary>
/// The two kinds of match the game can be played as.
/// </summary>
public enum GameMode
{
	ArcadeMode,
	SurvivalMode,
}
