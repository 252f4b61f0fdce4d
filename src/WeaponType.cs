/*
 * Weapon kinds, from Melee at zero through WateringCan at four.
 */
namespace Wish
{
    public enum WeaponType
    {
        Melee,
        Pickaxe,
        Axe,
        Hoe,
        WateringCan
    }
}
