namespace TalsaVan
{
    /// <summary>
    /// A bullet's kind. Nothing sets or reads it yet, so it has no values.
    /// </summary>
    public enum BulletType
    {
    }
}
