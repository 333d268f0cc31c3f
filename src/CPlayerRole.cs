/// <summary>
/// A player's place in the team: the field player who attacks (the default), or the keeper.
/// </summary>
public enum CPlayerRole
{
	attacker,
	GoalKeeper,
}
