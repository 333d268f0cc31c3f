namespace TalsaVan
{
    /// <summary>
    /// The animation a stun without torque plays.
    /// </summary>
    public enum StunAnimation
    {
        KnockBack,
        Drunk,
        Falling
    }
}
