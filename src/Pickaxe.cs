/*
 * Each frame on the owning client, this clamps the mouse to a small box around the player,
 * searches nearby sub-tile positions for something to mine and moves the selection onto it. When
 * the tool swings, it hits, breaks or deletes that target. LateUpdate fills potentialDecorations
 * in up to three passes, one per layer (1, then 0, then -1), and skips later passes once a
 * pickaxeable decoration is found. It then takes the candidate nearest the mouse as currentSpot
 * and _currentDecoration. Action reads those two fields as the last LateUpdate left them. Hits on
 * rocks that are not local-only are also announced through the static onPickaxeHit.
 */
using QFSW.QC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A high execution order makes this script's callbacks run after those of scripts with lower
    /// order values.
    /// </summary>
    [DefaultExecutionOrder(8000)]
    public class Pickaxe : Tool
    {
        [Header("Pickaxe Settings")]
        [SerializeField] int _power = 1;
        /// <summary>
        /// Passed unchanged to Rock.Hit and to onPickaxeHit, alongside the damage.
        /// </summary>
        [SerializeField] int _breakingPower = 0;
        public int miningSkill;

        /// <summary>
        /// Target chosen by the last LateUpdate. It is null when the nearest candidate is a bare
        /// tile or nothing was found, and Action then falls through to digging the tile.
        /// </summary>
        protected Decoration _currentDecoration;
        /// <summary>
        /// Sub-tile key of the chosen candidate. Dividing it by tileSize gives the tile to select
        /// or dig.
        /// </summary>
        Vector2Int currentSpot;
        /// <summary>
        /// Candidates keyed by sub-tile position. A null value marks a non-empty tile with no
        /// decoration, so plain tiles can still win the distance sort and be dug.
        /// </summary>
        Dictionary<Vector2Int, Decoration> potentialDecorations = new Dictionary<Vector2Int, Decoration>();

        /// <summary>
        /// Raised after a hit on a rock that is not local-only. It passes the position, the damage
        /// (10000 if the rock is dying after the hit), the breaking power and the crit flag.
        /// </summary>
        public static UnityAction<Vector2Int, float, float, bool> onPickaxeHit;

        protected override void LateUpdate()
        {
            // Only the owner works out the selection, and not during a scene transition. The
            // animator parameters at the end are still set on every copy.
            if (player.IsOwner && !GameManager.SceneTransitioning)
            {
                mousePosFloat = Utilities.MousePositionFloat() * GameManager.tileSize;
                // Upward reach in tiles. It is 1.5 normally and 3 in House maps; sideways and
                // downward reach stay at 1.5.
                float maxAdditional = 1.5f;
                if (SceneSettingsManager.Instance.GetCurrentSceneSettings && SceneSettingsManager.Instance.GetCurrentSceneSettings.mapType == MapType.House)
                {
                    maxAdditional = 3;
                }
                // Example: with tileSize 8 and the player at graphics x 10.0, mouse x is held
                // between 68 and 92.
                mousePosFloat.x = Mathf.Clamp(mousePosFloat.x, (player.ExactGraphicsPosition.x - 1.5f) * GameManager.tileSize, (player.ExactGraphicsPosition.x + 1.5f) * GameManager.tileSize);
                mousePosFloat.y = Mathf.Clamp(mousePosFloat.y, (player.ExactGraphicsPosition.y - 1.5f) * GameManager.tileSize, (player.ExactGraphicsPosition.y + maxAdditional) * GameManager.tileSize);
                // pos is reassigned on every scan step below, so after a non-attacking frame it
                // holds the last scanned position, not this clamped mouse point.
                pos = new Vector2Int((int)mousePosFloat.x, (int)mousePosFloat.y);

                // Pushes the tool forward or back by 0.3333 in z when facing north or south. Other
                // directions keep it centred.
                switch (player.facingDirection)
                {
                    case Direction.North:
                        transform.localPosition = new Vector3(0, 0.025f, 0.3333f);
                        break;
                    case Direction.South:
                        transform.localPosition = new Vector3(0, 0.025f, -0.3333f);
                        break;
                    default:
                        transform.localPosition = new Vector3(0, 0.025f, 0);
                        break;
                }

                // Reset each frame. While Attacking, the dictionary is not cleared, so the
                // candidate picked before the swing is chosen again.
                _currentDecoration = null;
                if (!Attacking)
                {
                    potentialDecorations.Clear();

                    // Becomes true as soon as any pickaxeable decoration is recorded, and gates
                    // the later passes.
                    bool foundInFront = false;

                    //Focus first to deco on same depth, then back, then front
                    for (int xOffset = -GameManager.tileSize; xOffset <= GameManager.tileSize; xOffset++)
                    {
                        for (int yOffset = -GameManager.tileSize; yOffset <= GameManager.tileSize; yOffset++)
                        {
                            // Walks every offset from -tileSize to +tileSize on both axes. Each
                            // point is clamped into the reach box, this time around ExactPosition,
                            // so points past the edge collapse onto the border and repeat.
                            Vector2 pickaxeSelectionPosition = mousePosFloat + new Vector2(xOffset, yOffset);
                            pickaxeSelectionPosition.x = Mathf.Clamp(pickaxeSelectionPosition.x, (player.ExactPosition.x - 1.5f) * GameManager.tileSize, (player.ExactPosition.x + 1.5f) * GameManager.tileSize);
                            pickaxeSelectionPosition.y = Mathf.Clamp(pickaxeSelectionPosition.y, (player.ExactPosition.y - 1.5f) * GameManager.tileSize, (player.ExactPosition.y + maxAdditional) * GameManager.tileSize);

                            pos = new Vector2Int((int)pickaxeSelectionPosition.x, (int)pickaxeSelectionPosition.y);

                            Decoration dec = SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(new Vector3Int(pos.x, pos.y, 1), out Decoration found) ?
                                yOffset <= GameManager.tileSize || found.placeableOnWalls ? found : null : null;

                            // ContainsKey keeps the first decoration stored at a key, since
                            // clamping maps many offsets onto the same position.
                            if (dec != null && dec.Pickaxeable && !potentialDecorations.ContainsKey(pos))
                            {
                                potentialDecorations[pos] = dec;
                                foundInFront = true;
                            }
                        }
                    }

                    // Layer 0 is scanned only when layer 1 gave nothing. This pass also records
                    // non-empty tiles as null entries.
                    if (!foundInFront)
                    {
                        //Focus first to deco on same depth, then back, then front
                        for (int xOffset = -GameManager.tileSize; xOffset <= GameManager.tileSize; xOffset++)
                        {
                            for (int yOffset = -GameManager.tileSize; yOffset <= GameManager.tileSize; yOffset++)
                            {
                                Vector2 pickaxeSelectionPosition = mousePosFloat + new Vector2(xOffset, yOffset);
                                pickaxeSelectionPosition.x = Mathf.Clamp(pickaxeSelectionPosition.x, (player.ExactPosition.x - 1.5f) * GameManager.tileSize, (player.ExactPosition.x + 1.5f) * GameManager.tileSize);
                                pickaxeSelectionPosition.y = Mathf.Clamp(pickaxeSelectionPosition.y, (player.ExactPosition.y - 1.5f) * GameManager.tileSize, (player.ExactPosition.y + maxAdditional) * GameManager.tileSize);

                                pos = new Vector2Int((int)pickaxeSelectionPosition.x, (int)pickaxeSelectionPosition.y);

                                Decoration dec = SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(new Vector3Int(pos.x, pos.y, 0), out Decoration found) ?
                                    yOffset <= GameManager.tileSize || found.placeableOnWalls ? found : null : null;

                                if (dec != null && dec.Pickaxeable && !potentialDecorations.ContainsKey(pos))
                                {
                                    potentialDecorations[pos] = dec;
                                    foundInFront = true;
                                }
                                else if (SingletonBehaviour<TileManager>.Instance.GetTileInfo(pos / GameManager.tileSize) != 0) //closest not emty tile
                                {
                                    // Written when no new decoration was added at this position,
                                    // including when the key already exists.
                                    potentialDecorations[pos] = null; //set to null so the player can still interact with tiles
                                }
                            }
                        }
                    }

                    // Layer -1 is scanned only when neither earlier pass found a decoration. Null
                    // tile entries from the layer-0 pass may already be present.
                    if (!foundInFront)
                    {
                        //Focus first to deco on same depth, then back, then front
                        for (int xOffset = -GameManager.tileSize; xOffset <= GameManager.tileSize; xOffset++)
                        {
                            for (int yOffset = -GameManager.tileSize; yOffset <= GameManager.tileSize; yOffset++)
                            {
                                Vector2 pickaxeSelectionPosition = mousePosFloat + new Vector2(xOffset, yOffset);
                                pickaxeSelectionPosition.x = Mathf.Clamp(pickaxeSelectionPosition.x, (player.ExactPosition.x - 1.5f) * GameManager.tileSize, (player.ExactPosition.x + 1.5f) * GameManager.tileSize);
                                pickaxeSelectionPosition.y = Mathf.Clamp(pickaxeSelectionPosition.y, (player.ExactPosition.y - 1.5f) * GameManager.tileSize, (player.ExactPosition.y + maxAdditional) * GameManager.tileSize);

                                pos = new Vector2Int((int)pickaxeSelectionPosition.x, (int)pickaxeSelectionPosition.y);

                                Decoration dec = SingletonBehaviour<GameManager>.Instance.TryGetObjectSubTile(new Vector3Int(pos.x, pos.y, -1), out Decoration found) ?
                                    yOffset <= GameManager.tileSize || found.placeableOnWalls ? found : null : null;

                                if (dec != null && dec.Pickaxeable && !potentialDecorations.ContainsKey(pos))
                                {
                                    potentialDecorations[pos] = dec;
                                }
                            }
                        }
                    }
                }


                if (potentialDecorations.Count > 0)
                {
                    // Keys are ordered by Vector2.Distance from mousePosFloat. A decoration's key
                    // is first shifted by half its size.x, then the sum is integer-divided by
                    // tileSize; null entries are not shifted. The first key becomes the selection.
                    var sortedKeys = potentialDecorations.Keys
                    .OrderBy(x => Vector2.Distance(mousePosFloat, x + ((potentialDecorations[x] ? new Vector2Int(potentialDecorations[x].size.x / 2, 0) : Vector2Int.zero)) / GameManager.tileSize))
                    .ToList();

                    currentSpot = sortedKeys[0];
                    _currentDecoration = potentialDecorations[currentSpot];
                    if (_currentDecoration)
                    {
                        // Rocks and placed decorations get the decoration outline. Any other
                        // decoration falls back to the tile under it, or hides the selection if
                        // that tile is empty.
                        if (_currentDecoration is Rock || _currentDecoration.Placed)
                        {
                            SetSelectionOnDecoration(_currentDecoration);
                        }
                        else
                        {
                            if (SingletonBehaviour<TileManager>.Instance.GetTileInfo(currentSpot / GameManager.tileSize) != 0)
                            {
                                SetSelectionOnTile(currentSpot / GameManager.tileSize);
                            }
                            else
                            {
                                _selection.SetActive(false);
                            }
                        }
                    }
                    else  if (SingletonBehaviour<TileManager>.Instance.GetTileInfo(currentSpot / GameManager.tileSize) != 0)
                    {
                        SetSelectionOnTile(currentSpot / GameManager.tileSize);
                    }
                    else
                    {
                        _selection.SetActive(false);
                    }
                }
                else if(_selection != null)
                {
                    // Reached only when there are no candidates and a selection object exists.
                    _selection?.SetActive(false);
                }
            }

            // Set on every copy, so remote players' swings animate too.
            _animator.SetInteger("Direction", (int)player.facingDirection);
            _animator.SetBool("Swinging", Attacking);

            _animator.SetFloat("AttackSpeed", AttackSpeed());
        }

        /// <summary>
        /// Takes exactly one outcome for the target stored by LateUpdate, in this priority: hit a
        /// rock, break a pickaxeable forageable, delete a placed breakable decoration, or else dig
        /// the tile at currentSpot. The position argument only reaches base.Action.
        /// </summary>
        protected override void Action(Vector2Int position)
        {
            base.Action(position);

            //1) Hit decoration
            if (_currentDecoration && _currentDecoration is Rock r)
            {
                bool crit = Utilities.Chance(player.GetStat(StatType.MiningCrit));
                // Example: _power 3 with a crit gives 6; a random factor of 0.9 then gives 5.4.
                float damage = crit ? this._power *2:  this._power;
                damage *= Random.Range(0.75f, 1.25f);

                r.Hit(damage, _breakingPower, crit);

                // Dying is read after Hit, so a hit that leaves the rock dying reports 10000
                // instead of the rolled damage.
                if (!r.localOnly)
                {
                    onPickaxeHit?.Invoke(new Vector2Int(_currentDecoration.Position.x, _currentDecoration.Position.y), r.Dying ? 10000 : damage, _breakingPower, crit);
                }
            }
            else if (_currentDecoration && _currentDecoration is Forageable forageable && forageable.Pickaxeable) //1.1) Pickup Decoration that needs pic
            {
                forageable.Break();
            }
            //2) Delete existing decoration hit
            else if (_currentDecoration && _currentDecoration.Placed && _currentDecoration.Pickaxeable && _currentDecoration.Breakable)
            {
                // The decoration is removed from the active scene through GameManager, and the
                // selection is hidden at once because its target is gone.
                SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(_currentDecoration.Position, _currentDecoration.size, ScenePortalManager.ActiveSceneIndex, true);
                _selection.SetActive(false);
            }
            else //3) Delete Tile at mouse pos instead
            {
                Vector2Int tilePos = currentSpot / GameManager.tileSize;
                var tileInfo = SingletonBehaviour<TileManager>.Instance.GetTileInfo(tilePos);
                // Only non-empty tiles are dug. The tile is blanked in the active scene and one
                // item is dropped at the tile's x and its y times 1.4142135. The item ID is the
                // tile value minus one plus 17000, so a tile value of 3 drops item 17002.
                if (tileInfo != 0)
                {
                    SingletonBehaviour<TileManager>.Instance.SetTile(tilePos, ScenePortalManager.ActiveSceneIndex, TileInfo.Blank);

                    Pickup.Spawn(tilePos.x, tilePos.y * 1.4142135f, 0, (int)tileInfo - 1 + 17000, 1, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250);
                }
            }
        }
    }

}
