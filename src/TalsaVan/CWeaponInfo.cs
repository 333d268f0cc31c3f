namespace TalsaVan
{
    /// <summary>
    /// One weapon row of the game data: weapon number and level give the bullets per volley and
    /// their speed.
    /// </summary>
    public class CWeaponInfo
    {
        public int no;

        public int level;

        public int bulletCount;

        public float bulletSpeed;
    }
}
