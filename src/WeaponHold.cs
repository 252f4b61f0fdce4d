/*
 * Two weapon grip values, NoGrip at zero and NeutralGrip at one.
 */
namespace Wish
{
    public enum WeaponHold
    {
        NoGrip,
        NeutralGrip
    }
}
