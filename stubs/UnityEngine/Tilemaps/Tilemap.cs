// Stand-in for UnityEngine.Tilemaps' Tilemap (engine absent): cells keyed by position, each holding its tile, sprite, color, transform and flags.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour
    {
        internal static readonly Matrix4x4 Identity = new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        [Serializable]
        class Cell
        {
            public TileBase tile;
            public Sprite sprite;
            public Color color;
            public Matrix4x4 transform;
            public TileFlags flags;
        }

        Dictionary<Vector3Int, Cell> cells = new Dictionary<Vector3Int, Cell>();
        // Like the engine's origin and size: grows to take in each cell a tile is set at, and never shrinks.
        bool hasBounds;
        Vector3Int boundsMin;
        Vector3Int boundsMax;

        public BoundsInt cellBounds
        {
            get
            {
                if (!hasBounds)
                {
                    return new BoundsInt(new Vector3Int(0, 0, 0), new Vector3Int(0, 0, 0));
                }
                return new BoundsInt(boundsMin, boundsMax - boundsMin + new Vector3Int(1, 1, 1));
            }
        }

        // Tiles set while the scene is still being built; they are asked for their data once it has loaded.
        List<Vector3Int> pending = new List<Vector3Int>();

        // Setting a tile asks it for its data (TileBase.GetTileData), which gives the cell its sprite,
        // color, transform and flags; setting null empties the cell. A tilemap that has not woken yet
        // asks when it wakes, as the engine only asks tiles once the scene is loaded.
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                cells.Remove(position);
                return;
            }
            Cell cell = new Cell { tile = tile, color = Color.white, transform = Identity };
            cells[position] = cell;
            Grow(position);
            if (!awoken)
            {
                pending.Add(position);
                return;
            }
            Refresh(position, cell);
        }

        void Awake()
        {
            foreach (Vector3Int position in pending)
            {
                Cell cell;
                if (cells.TryGetValue(position, out cell))
                {
                    Refresh(position, cell);
                }
            }
            pending.Clear();
        }

        void Refresh(Vector3Int position, Cell cell)
        {
            TileBase tile = cell.tile;
            TileData data = new TileData { color = Color.white, transform = Identity, flags = TileFlags.None };
            try
            {
                tile.GetTileData(position, new ITilemap(this), ref data);
            }
            catch (Exception e)
            {
                // The engine calls tiles from its own code, so a tile's exception is logged, not thrown.
                Debug.LogException(e);
            }
            Cell current;
            if (cells.TryGetValue(position, out current) && ReferenceEquals(current, cell))
            {
                cell.sprite = data.sprite;
                cell.color = data.color;
                cell.transform = data.transform;
                cell.flags = data.flags;
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            Cell cell;
            return cells.TryGetValue(position, out cell) ? cell.tile : null;
        }

        public T GetTile<T>(Vector3Int position) where T : TileBase
        {
            return GetTile(position) as T;
        }

        public bool HasTile(Vector3Int position)
        {
            return cells.ContainsKey(position);
        }

        // The tiles of the block in order x first, then y, then z; empty cells are null.
        public TileBase[] GetTilesBlock(BoundsInt bounds)
        {
            Vector3Int size = bounds.size;
            if (size.x <= 0 || size.y <= 0 || size.z <= 0)
            {
                return new TileBase[0];
            }
            Vector3Int min = bounds.min;
            TileBase[] block = new TileBase[size.x * size.y * size.z];
            for (int z = 0; z < size.z; z++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    for (int x = 0; x < size.x; x++)
                    {
                        block[x + y * size.x + z * size.x * size.y] = GetTile(new Vector3Int(min.x + x, min.y + y, min.z + z));
                    }
                }
            }
            return block;
        }

        // Flags of an empty cell cannot be set.
        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            Cell cell;
            if (cells.TryGetValue(position, out cell))
            {
                cell.flags = flags;
            }
        }

        // Ignored for an empty cell or one whose color is locked (TileFlags.LockColor).
        public void SetColor(Vector3Int position, Color color)
        {
            Cell cell;
            if (cells.TryGetValue(position, out cell) && (cell.flags & TileFlags.LockColor) == 0)
            {
                cell.color = color;
            }
        }

        // Ignored for an empty cell or one whose transform is locked (TileFlags.LockTransform).
        public void SetTransformMatrix(Vector3Int position, Matrix4x4 transform)
        {
            Cell cell;
            if (cells.TryGetValue(position, out cell) && (cell.flags & TileFlags.LockTransform) == 0)
            {
                cell.transform = transform;
            }
        }

        void Grow(Vector3Int position)
        {
            if (!hasBounds)
            {
                boundsMin = position;
                boundsMax = position;
                hasBounds = true;
                return;
            }
            boundsMin = new Vector3Int(Math.Min(boundsMin.x, position.x), Math.Min(boundsMin.y, position.y), Math.Min(boundsMin.z, position.z));
            boundsMax = new Vector3Int(Math.Max(boundsMax.x, position.x), Math.Max(boundsMax.y, position.y), Math.Max(boundsMax.z, position.z));
        }
    }
}
