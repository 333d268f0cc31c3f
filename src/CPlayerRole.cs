/// <summary>
/// A player's place in the team: the keeper, or the field player who attacks.
/// </summary>
public enum CPlayerRole
{
	GoalKeeper,
	attacker,
}
