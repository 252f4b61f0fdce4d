/*
 * Placeable tile surfaces, valued from Grass at zero through Wood at three.
 */
namespace Wish
{
    public enum PlaceableTileType
    {
        Grass,
        Dirt,
        Stone,
        Wood
    }
}
