namespace TalsaVan
{
    /// <summary>
    /// How a weapon's fire animation runs: Single triggers it once per volley, Loop holds it for a
    /// bullet's life, MultiShot triggers it again for every further bullet.
    /// </summary>
    public enum FireType
    {
        Single,
        Loop,
        MultiShot
    }
}
