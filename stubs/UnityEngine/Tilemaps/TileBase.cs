// Stand-in for UnityEngine.Tilemaps' TileBase, TileData, ITilemap and TileFlags (engine absent): a tile asset tells the tilemap what its cell holds.
using System;

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags
    {
        None = 0,
        LockColor = 1,
        LockTransform = 2
    }

    public struct TileData
    {
        public Sprite sprite;
        public Color color;
        public Matrix4x4 transform;
        public TileFlags flags;
    }

    // The tilemap as a tile sees it while giving its data.
    public class ITilemap
    {
        internal readonly Tilemap tilemap;

        internal ITilemap(Tilemap tilemap)
        {
            this.tilemap = tilemap;
        }
    }

    public abstract class TileBase : ScriptableObject
    {
        // Called by the tilemap when the tile is set at a cell; the default leaves the data as it comes
        // (white, no sprite, identity transform, no flags).
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }
    }
}
