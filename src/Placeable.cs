/*
 * Places decoration items from the inventory at the mouse position, working in a grid six times
 * finer than world units. Start and LateUpdate keep a translucent preview sprite under the
 * clamped, optionally snapped cursor each frame, tinting it by whether GameManager accepts the
 * spot. Use1 then acts on that last computed spot and validity, optionally through a confirmation
 * dialogue, and PlaceDecoration asks GameManager to set the decoration before removing one item
 * from the player's inventory. Subclasses can fill placement metadata through ModifyMeta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A high execution order makes this script's Start and LateUpdate run after those of
    /// lower-ordered scripts.
    /// </summary>
    [DefaultExecutionOrder(10000)]
    public class Placeable : UseItem
    {
        [SerializeField] bool requireFarmMap;
        [SerializeField] bool requireHouseMap;
        [SerializeField] bool useAbleByPlayer = true;
        [SerializeField] public Decoration _decoration;
        [SerializeField] public Sprite _previewSprite;
        [SerializeField] public ItemData _itemData;
        /// <summary>
        /// Maximum cursor distance from the player on each axis, in world units; LateUpdate scales
        /// it by 6.
        /// </summary>
        [SerializeField] public float range = 4.0f;
        [SerializeField] public bool _canDestroyDecorations;
        [SerializeField] public bool snapToTile;
        [SerializeField] public Vector2 previewOffset = Vector2.zero;
        [SerializeField] public bool confirmPlacement;

        SpriteRenderer _decorationPreview;

        /// <summary>
        /// Cursor spot in grid units (six per world unit), shifted left by half the decoration
        /// width; Use1 and PlaceDecoration reuse the value from the last LateUpdate.
        /// </summary>
        Vector2Int roundedMousePos;
        /// <summary>
        /// Half the decoration's width in world units, e.g. size.x 12 gives 12/6/2 = 1.
        /// </summary>
        float width;

        public Decoration Decoration { get => _decoration; }

        /// <summary>
        /// True while the confirmation dialogue is open; LateUpdate then stops, freezing the
        /// preview, the spot and the timer.
        /// </summary>
        bool confirmPlacing;
        bool canBePlaced;

        /// <summary>
        /// Cooldown after a successful placement; Use1 refuses to place until LateUpdate counts it
        /// down to zero or below.
        /// </summary>
        float placeTimer;

        protected virtual void Start()
        {
            if (!useAbleByPlayer)
            {
                return;
            }
            width = (_decoration.size.x / 6f) / 2.0f;

            MakeDecorationPreview();
        }

        protected virtual void LateUpdate()
        {
            // Only the owning player computes a preview, so non-owners never set canBePlaced.
            if (!player.IsOwner)
            {
                return;
            }
            if (!useAbleByPlayer)
            {
                return;
            }
            if (!GameManager.Instance)
            {
                return;
            }
            if (confirmPlacing)
            {
                return;
            }
            if(!_decorationPreview)
            {
                MakeDecorationPreview();
            }

            Vector2 p = Utilities.MousePositionFloat() * 6f;
            // Clamping in grid units keeps the spot within range of the player, e.g. player x 10
            // and range 4 limit p.x to 36..84.
            p.x = Mathf.Clamp(p.x, (player.ExactPosition.x - range) * 6f, (player.ExactPosition.x + range) * 6f);
            p.y = Mathf.Clamp(p.y, (player.ExactPosition.y - range) * 6f, (player.ExactPosition.y + range) * 6f);

            // Subtracting width * 6 moves the origin to the decoration's left edge; e.g. p.x 60
            // with width 1 gives x 54.
            roundedMousePos = new Vector2Int((int)(p.x - (width * 6f)), (int)p.y);

            if (snapToTile)
            {
                // Adding 3 before the integer division rounds x to the nearest multiple of 6, e.g.
                // 10 gives 13/6 = 2, so 12; y is floored instead, 10 giving 6.
                roundedMousePos.x = ((int)((roundedMousePos.x + 3f) / 6) * 6);
                roundedMousePos.y = ((int)(roundedMousePos.y / 6) * 6);
            }
            _decorationPreview.transform.position = new Vector3(roundedMousePos.x / 6f + previewOffset.x, (roundedMousePos.y / 6f * 1.41421356237f) - 6f + previewOffset.y, -6);

            Vector3Int rounded = new Vector3Int(roundedMousePos.x, roundedMousePos.y, 0);
            // Reset first because the GameManager call only reports validity through the ref
            // argument.
            canBePlaced = false;
            GameManager.Instance.InvalidDecorationPlacement(ref rounded, Decoration, false, _canDestroyDecorations, ref canBePlaced);

            // Map requirements override GameManager's answer, turning the preview red on the wrong
            // map.
            if (InvalidPlaceable())
            {
                canBePlaced = false;
            }
            _decorationPreview.color = canBePlaced ? new Color(1f, 1f, 1f, 0.6f) : new Color(1f, .33f, .33f, 0.6f);

            // Only ticks on frames that reach here, not while confirming or on non-owners.
            placeTimer -= Time.deltaTime;
        }

        /// <summary>
        /// Returns true when the item is not usable, or when a required farm or house map type is
        /// not the active scene's registered type; an unregistered scene fails both checks.
        /// </summary>
        bool InvalidPlaceable()
        {
            if (!useAbleByPlayer)
            {
                return true;
            }
            if (requireFarmMap)
            {
                if (SceneSettingsManager.Instance.sceneDictionary.ContainsKey((int)ScenePortalManager.ActiveSceneIndex) && SceneSettingsManager.Instance.sceneDictionary[(int)ScenePortalManager.ActiveSceneIndex].mapType == MapType.Farm)
                {

                }
                else
                {
                    return true;
                }
            }

            if (requireHouseMap)
            {
                if (SceneSettingsManager.Instance.sceneDictionary.ContainsKey((int)ScenePortalManager.ActiveSceneIndex) && SceneSettingsManager.Instance.sceneDictionary[(int)ScenePortalManager.ActiveSceneIndex].mapType == MapType.House)
                {

                }
                else
                {
                    return true;
                }
            }


            return false;
        }

        protected virtual void OnDisable()
        {
            if (_decorationPreview)
            {
                Destroy(_decorationPreview);
            }

            // The pause object is only released on the owner, matching where Use1 adds it.
            if (!player.IsOwner)
            {
                return;
            }
            global::Wish.Player.Instance.RemovePauseObject("placeable");
        }

        public override void Use1()
        {
            if(placeTimer > 0)
            {
                return;
            }
            if(InvalidPlaceable())
            {
                return;
            }
            // canBePlaced comes from the last LateUpdate, so a stale or never-computed value
            // blocks placement.
            if (!canBePlaced)
            {
                return;
            }

            // With confirmation on, the first press only opens the dialogue; placing happens from
            // its Confirm response instead.
            if(confirmPlacement && !confirmPlacing)
            {
                confirmPlacing = true;
                global::Wish.Player.Instance.AddPauseObject("placeable");
                DialogueController.Instance.SetDefaultBox("");
                DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>() { "Are you sure you want to place your house here? It cannot be changed once placed." },
                    responses = new Dictionary<int, Response>()
                    {
                        { 1, new Response() { responseText = new StringFunction(()=> { return "Confirm."; }), action = ()=> { PlaceDecoration(); } } },
                        { 2, new Response() { responseText = new StringFunction(()=> { return "No."; }), action = null} }
                    }
                }, ()=> {
                    // Runs when the dialogue ends, whether the choice was Confirm or No, releasing
                    // the pause and resuming preview updates.
                    global::Wish.Player.Instance.RemovePauseObject("placeable");
                    confirmPlacing = false;
                }, true, true);
                return;
            }

            PlaceDecoration();
        }

        protected virtual void PlaceDecoration()
        {
            // Starts empty so ModifyMeta overrides can replace it through the ref parameter.
            byte[] meta = new byte[0];
            Vector3Int placeSpot = new Vector3Int(roundedMousePos.x, roundedMousePos.y, 0);
            ModifyMeta(ref meta, placeSpot);
            var decoration = GameManager.Instance.SetDecorationSubTile(placeSpot, _itemData.id, meta, true, true, true, false, _canDestroyDecorations);

            // Inventory and cooldown change only when GameManager returns a placed decoration.
            if (decoration)
            {
                global::Wish.Player.Instance.Inventory.RemoveItem(decoration.id, 1, 0);
                placeTimer = 0.125f;
            }
        }

        /// <summary>
        /// Hook for subclasses to write per-placement metadata; empty here, leaving meta empty.
        /// </summary>
        protected virtual void ModifyMeta(ref byte[] meta, Vector3Int placeSpot)
        {

        }

        /// <summary>
        /// Replaces any earlier preview; the renderer sits on a new child object tilted -45 degrees
        /// around x.
        /// </summary>
        void MakeDecorationPreview()
        {
            if (_decorationPreview)
            {
                Destroy(_decorationPreview);
            }
            _decorationPreview = new GameObject("Decoration Preview").AddComponent<SpriteRenderer>();
            _decorationPreview.sprite = _previewSprite;
            _decorationPreview.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _decorationPreview.transform.eulerAngles = new Vector3(-45f, 0, 0);
            _decorationPreview.transform.SetParent(transform);
        }
    }
}
