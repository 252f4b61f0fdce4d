// Stand-in for UnityEngine.Tilemaps' Tile (engine absent): the plain tile asset, giving its sprite, color, transform and flags to the cell.
namespace UnityEngine.Tilemaps
{
    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Matrix4x4 transform = Tilemap.Identity;
        public TileFlags flags = TileFlags.LockColor;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
            tileData.color = color;
            tileData.transform = transform;
            tileData.flags = flags;
        }
    }
}
