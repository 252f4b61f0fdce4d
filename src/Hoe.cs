using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Tills the targeted tile when the swing lands: a farmable tile (blank or farmed soil on
    /// farmable ground) becomes hoed. The target tile is highlighted while it can be hoed.
    /// </summary>
    [DefaultExecutionOrder(8000)]
    public class Hoe : Tool
    {
        /// <summary>
        /// Raised after the local player hoes a tile.
        /// </summary>
        public static UnityAction onHoe;

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (!player.IsOwner || GameManager.SceneTransitioning)
            {
                return;
            }
            // pos is in sub-tiles; six to a tile.
            Vector2Int tile = pos / GameManager.tileSize;
            if (CanHoe(tile))
            {
                SetSelectionOnTile(tile);
            }
            else if (_selection)
            {
                _selection.SetActive(false);
            }
        }

        protected override void Action(Vector2Int position)
        {
            base.Action(position);
            Vector2Int tile = position / GameManager.tileSize;
            if (!CanHoe(tile))
            {
                return;
            }
            SingletonBehaviour<TileManager>.Instance.Hoe(tile, ScenePortalManager.ActiveSceneIndex, true);
            AudioManager.Instance.PlayOneShot(SingletonBehaviour<Prefabs>.Instance.hoeHit, transform.position, 0.25f);
            onHoe?.Invoke();
        }

        private static bool CanHoe(Vector2Int tile)
        {
            TileManager tileManager = SingletonBehaviour<TileManager>.Instance;
            return tileManager.IsHoeable(tile) || tileManager.IsFarmable(tile);
        }
    }
}
