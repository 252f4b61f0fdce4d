using UnityEngine;
using UnityEngine.Tilemaps;

namespace Wish
{
    /// <summary>
    /// The older mine floor. The minecart drops the player on the floor's leftmost tile, and the
    /// floor's exit portal is blocked for a moment so the arrival does not bounce straight back.
    /// </summary>
    public class MineGenerator : MonoBehaviour
    {
        public static MineGenerator Instance;

        /// <summary>
        /// Walkable ground of the floor.
        /// </summary>
        [SerializeField] private Tilemap _floor;

        public ScenePortalSpot MineExit;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// The ground tile with the smallest x (the lowest of those on a tie), in tile coordinates.
        /// An empty floor gives the bounds' minimum corner.
        /// </summary>
        public Vector2Int LeftMostTile()
        {
            BoundsInt bounds = _floor.cellBounds;
            for (int x = bounds.min.x; x < bounds.max.x; x++)
            {
                for (int y = bounds.min.y; y < bounds.max.y; y++)
                {
                    if (_floor.HasTile(new Vector3Int(x, y, 0)))
                    {
                        return new Vector2Int(x, y);
                    }
                }
            }

            return new Vector2Int(bounds.min.x, bounds.min.y);
        }
    }
}
