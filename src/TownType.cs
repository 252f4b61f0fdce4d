/*
 * Three town kinds, from SunHaven at zero through Nelvari at two.
 */
namespace Wish
{
    public enum TownType
    {
        SunHaven,
        Withergate,
        Nelvari
    }
}
