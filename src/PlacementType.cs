/*
 * Placement kinds; None is zero, so unset fields read as None.
 */
namespace Wish
{
    public enum PlacementType
    {
        None,
        Ground,
        Wall
    }
}
