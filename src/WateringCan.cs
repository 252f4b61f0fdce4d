/*
 * Waters farm tiles and quest crops. Each frame, LateUpdate picks the target cell near the mouse,
 * stores it in pos and currentCrop, and moves the selection marker. Use1 refills the can when over
 * a water source or near water; otherwise it spends one water on that target and calls Action
 * after the swing delay. Static events report each watering, emptying and refill.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;

namespace Wish
{
    public class WateringCan : Tool
    {
        public TileBase wateredTile;

        public int maxWater;

        [SerializeField]
        protected AudioClip wateringSound;

        [SerializeField]
        protected AudioClip emptySound;

        /// <summary>
        /// One flag throttles both the refill and empty sounds; each play clears it for one second.
        /// </summary>
        protected bool canPlayWateringCanEmptySound = true;

        /// <summary>
        /// Static, so one value is shared by every can; it is set from outside.
        /// </summary>
        public static bool OverWaterSource { get; set; }

        /// <summary>
        /// Receives the tile value from before watering.
        /// </summary>
        public static UnityAction<int> onWater;
        public static UnityAction onWateringCanEmpty;
        public static UnityAction onFillUpWateringCan;

        /// <summary>
        /// Set by LateUpdate when the chosen cell holds a QuestCrop, and read by Use1 and Action.
        /// </summary>
        private QuestCrop currentCrop;

        private void Start()
        {
        }

        public override void Use1()
        {
            Vector2 offset = GetOffset();

            if (Player.Instance.CurrentItem is WateringCanItem wateringCanItem)
            {
                wateringCanItem.UpdateItem();
                Vector2 mousePosFloat = Utilities.MousePositionFloat();

                // Refill needs OverWaterSource, or the mouse within 5 units of the player's
                // graphics with water at the truncated cell; mouse (10.7, 3.2) checks (10, 3).
                if (OverWaterSource ||
                    ((mousePosFloat - player.ExactGraphicsPosition).magnitude < 5 &&
                    SingletonBehaviour<GameManager>.Instance.HasWater(new Vector2Int((int)mousePosFloat.x, (int)mousePosFloat.y))))
                {
                    // Refills to the item's waterCapacity.
                    wateringCanItem.WaterAmount = ItemDatabase.GetItemData<WateringCanData>(wateringCanItem).waterCapacity;

                    onFillUpWateringCan?.Invoke();
                    Player.Instance.CurrentItem.UpdateItem();

                    if (canPlayWateringCanEmptySound)
                    {
                        AudioManager.Instance.PlayOneShot(wateringSound, transform.position, 0.25f, 0.1f);
                        canPlayWateringCanEmptySound = false;
                        DOVirtual.DelayedCall(1, () => canPlayWateringCanEmptySound = true, false);
                    }
                    // A refill uses up the press, so no watering happens on the same use.
                    return;
                }

                if (wateringCanItem.WaterAmount > 0)
                {
                    // pos is the cell LateUpdate chose; watering also needs Attack to return true.
                    if (SingletonBehaviour<TileManager>.Instance.IsWaterable(pos) || currentCrop)
                    {
                        if (Attack(offset))
                        {
                            // Water is spent when the swing starts, before the delayed Action, and
                            // reaching zero fires onWateringCanEmpty.
                            wateringCanItem.WaterAmount--;
                            if(wateringCanItem.WaterAmount <= 0)
                            {
                                onWateringCanEmpty?.Invoke();
                            }

                            Player.useEvent?.Invoke(offset, null);

                            // Copying pos keeps the cell targeted now, since LateUpdate overwrites
                            // pos every frame before the delayed call runs.
                            Vector2Int mousePos = pos;

                            // Delay example: ActionDelay 0.5 at attack speed 2 waits 0.25 s; true
                            // runs it on unscaled time, while the sound resets pass false.
                            DOVirtual.DelayedCall(ActionDelay / AttackSpeed(), () =>
                            {
                                AudioManager.Instance.PlayOneShot(wateringSound, transform.position, 0.25f, 0.1f);
                                Action(mousePos);
                            }, true);
                            return;
                        }
                    }
                }
                // Reached when no swing happened; the empty sound plays only when there is no
                // water.
                if(wateringCanItem.WaterAmount <= 0 && canPlayWateringCanEmptySound)
                {

                    AudioManager.Instance.PlayOneShot(emptySound, transform.position, 0.5f, 0.1f);
                    canPlayWateringCanEmptySound = false;
                    DOVirtual.DelayedCall(1, () => canPlayWateringCanEmptySound = true, false);

                }
            }
        }

        protected override void Action(Vector2Int position)
        {
            // currentCrop is read when the delayed call runs, while the tile position comes from
            // the captured value.
            if (currentCrop)
            {
                currentCrop.Water();
                return;
            }


            if (SingletonBehaviour<TileManager>.Instance.IsWaterable(position))
            {
                Player.Instance.CurrentItem.UpdateItem();

                // Farming EXP and onWater happen only when TileManager.Water reports success.
                if(SingletonBehaviour<TileManager>.Instance.Water(
                    position,
                    ScenePortalManager.ActiveSceneIndex,
                    out int previousTile))
                {
                    Player.Instance.AddEXP(ProfessionType.Farming, 1);
                    onWater?.Invoke(previousTile);
                }
            }
        }

        protected override void LateUpdate()
        {
            // Only the owner does targeting, and not during scene transitions; the animator values
            // below are set for every player.
            if (player.IsOwner && !GameManager.SceneTransitioning)
            {
                base.LateUpdate();

                // North and south stretch y by 1.4142135 and sit in front of or behind the player
                // in z; east and west tilt -45 degrees about x instead.
                switch (player.facingDirection)
                {
                    case Direction.North:
                        transform.localScale = new Vector3(1, 1.4142135f, 1);
                        transform.eulerAngles = new Vector3(0, 0, 0);
                        transform.localPosition = new Vector3(0, 0.04166667f, 0.125f);
                        break;
                    case Direction.South:
                        transform.localScale = new Vector3(1, 1.4142135f, 1);
                        transform.eulerAngles = new Vector3(0, 0, 0);
                        transform.localPosition = new Vector3(0, 0.04166667f, -0.125f);
                        break;
                    case Direction.East:
                        transform.localScale = new Vector3(1, 1f, 1);
                        transform.eulerAngles = new Vector3(-45, 0, 0);
                        transform.localPosition = new Vector3(0.04166667f, 0.04166667f, -0.005f);
                        break;
                    case Direction.West:
                        transform.localScale = new Vector3(1, 1f, 1);
                        transform.eulerAngles = new Vector3(-45, 0, 0);
                        transform.localPosition = new Vector3(0, 0.04166667f, -0.005f);
                        break;
                    default:
                        break;
                }

                Vector2 mousePosFloat = Utilities.MousePositionFloat();

                //confine mouse position to reachale distance
                mousePosFloat.x = Mathf.Clamp(mousePosFloat.x, player.ExactPosition.x - 1.5f, player.ExactPosition.x + 1.5f);
                mousePosFloat.y = Mathf.Clamp(mousePosFloat.y, player.ExactPosition.y - 1.5f, player.ExactPosition.y + 1.5f);


                // Checks the 3x3 cells around the mouse, each clamped into the same box, so edge
                // neighbours can land on one cell; Contains drops the repeats.
                List<Vector2Int> waterables = new List<Vector2Int>();
                for (int x = -1; x <= 1; x++)
                {
                    for (int y = -1; y <= 1; y++)
                    {
                        Vector2 newMousePos = mousePosFloat + new Vector2(x, y);
                        newMousePos.x = Mathf.Clamp(newMousePos.x, player.ExactPosition.x - 1.5f, player.ExactPosition.x + 1.5f);
                        newMousePos.y = Mathf.Clamp(newMousePos.y, player.ExactPosition.y - 1.5f, player.ExactPosition.y + 1.5f);



                        // pos doubles as the loop's scratch cell, so with no target found it keeps
                        // the last scanned cell.
                        pos = new Vector2Int((int)newMousePos.x, (int)newMousePos.y);

                        // Crops are looked up at six times the cell, so cell (3, 4) checks (18,
                        // 24, 0).
                        if (SingletonBehaviour<TileManager>.Instance.IsWaterable(pos) || SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(new Vector3Int(pos.x, pos.y, 0) * 6, out QuestCrop _))
                        {
                            //add waterable to position
                            if (!waterables.Contains(pos))
                                waterables.Add(pos);
                        }
                    }
                }

                if (waterables.Count > 0)
                {
                    // Sorts by distance from the mouse to each cell centre; mouse (5.2, 5.9) picks
                    // (5, 5) at 0.5 over (5, 6) at about 0.67.
                    waterables = waterables.OrderBy(x => Vector2.Distance(mousePosFloat, (Vector2)x + new Vector2(0.5f, 0.5f))).ToList();
                    pos = waterables[0];

                    // A crop at the cell takes priority over the tile.
                    if (SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(new Vector3Int(pos.x, pos.y, 0) * 6, out QuestCrop questCrop))
                    {
                        currentCrop = questCrop;
                        SetSelectionOnDecoration(questCrop);
                    }
                    else
                    {
                        currentCrop = null;
                        SetSelectionOnTile(pos);
                    }
                }
                else
                {
                    // currentCrop keeps its previous value here.
                    _selection.SetActive(false);
                }
            }


            _animator.SetInteger("Direction", (int)player.facingDirection);
            _animator.SetBool("Swinging", Attacking);
            _animator.SetFloat("AttackSpeed", AttackSpeed());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The selection marker is destroyed only outside quitting and scene transitions.
            if (!GameManager.ApplicationQuitting && !GameManager.SceneTransitioning)
                Destroy(_selection);
        }
    }
}
