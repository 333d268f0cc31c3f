namespace TalsaVan
{
    /// <summary>
    /// A bullet's kind. Nothing sets or reads it, so it has no values.
    /// </summary>
    public enum BulletType
    {
    }
}
