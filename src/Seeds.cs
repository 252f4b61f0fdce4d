/*
 * A seed item that picks a farm tile near the mouse each frame, highlights it with a selection
 * marker, and plants the seed there on use. LateUpdate stores the chosen tile in pos, and Use1
 * later reads it, so planting targets the tile that was last highlighted. A successful plant
 * removes one seed, plays the hold animation and raises the static onPlant event with the seed id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using DG.Tweening;

namespace Wish
{
    [DefaultExecutionOrder(0)]
    public class Seeds : UseItem, IAnimationItem
    {
        public SwingAnimation Hold { get; set; }
        public Decoration Crop
        {
            get
            {
                return _crop;
            }
        }
        [Header("Crop Settings")]
        [SerializeField]
        private Decoration _crop;
        [SerializeField]
        private GameObject _selection;
        [SerializeField]
        private SeedData _seedItem;
        private bool farmable = false;
        protected Vector2Int pos;
        protected Vector2Int prevPos;
        public static UnityAction<int> onPlant;

        #region Monobehaviors
        protected virtual void Awake()
        {
            // The marker is detached so it stays on the grid instead of following the holder's
            // transform, which is also why OnDisable destroys it separately.
            _selection.transform.SetParent(null);
            _selection.transform.localScale = new Vector3(1, Constants.SQRT_TWO, 1);
            _selection.transform.rotation = Quaternion.identity;
            _selection.SetActive(false);
        }

        protected virtual void LateUpdate()
        {
            if (GameManager.SceneTransitioning == true || !player.IsOwner)
                return;
            Vector2 mousePosFloat = Utilities.MousePositionFloat();
            // The mouse point is kept within 1.5 units of the player on each axis, which limits
            // reach to the surrounding tiles.
            mousePosFloat.x = Mathf.Clamp(mousePosFloat.x, player.ExactGraphicsPosition.x - 1.5f, player.ExactGraphicsPosition.x + 1.5f);
            mousePosFloat.y = Mathf.Clamp(mousePosFloat.y, player.ExactGraphicsPosition.y - 1.5f, player.ExactGraphicsPosition.y + 1.5f);

            List<Vector2Int> positions = new List<Vector2Int>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    // Each of the nine neighbours of the clamped point is clamped again and
                    // truncated to a tile. Clamping can send several offsets to the same tile,
                    // hence the Contains check: with the player at x = 10.2 the limit is 11.7, so
                    // offsets 0 and +1 from a mouse at 11.7 both land on tile 11.
                    Vector2 mousePosFloatOffset = mousePosFloat + new Vector2(x, y);
                    mousePosFloatOffset.x = Mathf.Clamp(mousePosFloatOffset.x, player.ExactGraphicsPosition.x - 1.5f, player.ExactGraphicsPosition.x + 1.5f);
                    mousePosFloatOffset.y = Mathf.Clamp(mousePosFloatOffset.y, player.ExactGraphicsPosition.y - 1.5f, player.ExactGraphicsPosition.y + 1.5f);
                    pos = new Vector2Int((int)mousePosFloatOffset.x, (int)mousePosFloatOffset.y);
                    if (TileManager.Instance.IsHoedOrWatered(pos) && !positions.Contains(pos))
                    {
                        positions.Add(pos);
                    }
                }
            }
            if (positions.Count > 0)
            {
                // The nearest candidate is chosen by the distance from the mouse point to each
                // tile's centre.
                positions = positions.OrderBy(x => Vector2.Distance(mousePosFloat, (Vector2)x + new Vector2(0.5f, 0.5f))).ToList();
                pos = positions[0];
                SetSelectionOnTile(pos);
            }
            else
            {
                // With no candidate, pos still holds the last offset tried, which is not hoed or
                // watered, so Use1 does nothing.
                _selection.SetActive(false);
            }
        }
        #endregion

        public override void Use1()
        {
            // prevPos blocks planting twice in a row on the same tile; it only changes after a
            // successful plant.
            if (TileManager.Instance.IsHoedOrWatered(pos) && prevPos != pos)
            {
                if (_seedItem.farmType == TileManager.farmType)
                {
                    // The tile position is scaled by 6 for SetDecorationSubTile, and the seed
                    // leaves the inventory only if that call returns true.
                    if (GameManager.Instance.SetDecorationSubTile(new Vector3Int(pos.x * 6, pos.y * 6, 0), _seedItem.id, new byte[] { }, add: true, send: true, netSpawn: true))
                    {
                        Player.Instance.Inventory.RemoveItem(_seedItem.id, 1);
                        HoldAnimation();
                        AudioManager.Instance.PlayOneShot(Prefabs.Instance.plantSeedsSound, transform.position);
                        prevPos = pos;
                        onPlant?.Invoke(_seedItem.id);
                    }
                }
                else
                {
                    AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f);
                    NotificationStack.Instance.SendNotification("This can't be planted here");
                }
            }
        }

        Tween _holdAnimationTween;
        public void HoldAnimation()
        {
            // Killing the previous tween restarts the 0.5 second window, so an earlier callback
            // cannot reset Hold while a newer use is still animating.
            _holdAnimationTween?.Kill();
            Hold = SwingAnimation.UseItem;
            _holdAnimationTween = DOVirtual.DelayedCall(0.5f, () => Hold = SwingAnimation.None);
        }

        protected virtual void OnDisable()
        {
            if (GameManager.ApplicationQuitting == false && GameManager.SceneTransitioning == false)
            {
                Destroy(_selection);
            }
        }

        protected void SetSelectionOnTile(Vector2Int position)
        {
            _selection.SetActive(true);
            _selection.transform.eulerAngles = new Vector3(0, 0, 0);
            _selection.transform.localScale = new Vector3(1, Constants.SQRT_TWO, 1);
            // The marker goes to the tile centre with Y stretched by SQRT_TWO. The scene depth is
            // then added to Y and Z, and a final quarter-unit offset is applied.
            Vector3 placementPosition = new Vector3(position.x + 0.5f, (position.y + 0.5f) * Constants.SQRT_TWO, 0);
            float depth = GameManager.Instance.Depth(placementPosition);
            placementPosition = new Vector3(placementPosition.x, placementPosition.y + depth, placementPosition.z + depth);
            _selection.gameObject.transform.position = placementPosition;
            _selection.gameObject.transform.position += new Vector3(0, -0.25f, -0.25f);
            _selection.GetComponent<SpriteRenderer>().size = Vector2.one * 1.25f;
        }
    }
}
