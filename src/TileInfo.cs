/*
 * Tile info values run from Blank at zero through Wood and Stone to Workshop at three.
 */
namespace Wish
{
    public enum TileInfo
    {
        Blank,
        Wood,
        Stone,
        Workshop
    }
}
