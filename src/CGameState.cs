/// <summary>
/// Lists the two phases of a match: being played, or over.
/// </summary>
public enum CGameState
{
	GAME_PLAYING,
	GAME_END,
}
