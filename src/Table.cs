/*
 * A decoration whose rectangular area accepts other decorations placed on it, and which reports a
 * surface height.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class Table : Decoration
    {
        [SerializeField]
        public Vector2Int tableOffset;
        [SerializeField]
        public Vector2Int tableSize;

        public virtual float Height(Vector3Int pos)
        {
            return Renderer.GetComponent<MeshGenerator>().Squares[0].TopRight.z / 24 / Constants.SQRT_TWO - graphics.position.z;
        }

        public virtual bool CanPlaceDecoration(Vector3Int pos)
        {
            Vector2Int p = new Vector2Int(pos.x - Position.x, pos.y - Position.y);
            // The test is half-open: with Position (10, 4), tableOffset (0, 0) and tableSize (2,
            // 1), cell (11, 4) passes but (12, 4) does not.
            return p.x >= tableOffset.x && p.x < tableOffset.x + tableSize.x && p.y >= tableOffset.y && p.y < tableOffset.y + tableSize.y;
        }
    }
}
