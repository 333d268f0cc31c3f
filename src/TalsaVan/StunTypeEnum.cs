namespace TalsaVan
{
    /// <summary>
    /// How a stunned player moves: Attacker pushes along the attacker line, World and Cannon take
    /// one impulse along StunForce, BlackHole pulls toward the bullet.
    /// </summary>
    public enum StunTypeEnum
    {
        Attacker,
        World,
        Cannon,
        BlackHole
    }
}
