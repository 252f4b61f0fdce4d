/*
 * Projectile hit kinds, valued from SingleHit at zero through InfinitePierce at two.
 */
namespace Wish
{
    public enum ProjectileType
    {
        SingleHit,
        Piercing,
        InfinitePierce
    }
}
