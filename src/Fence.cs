/*
 * Shows a fence piece's links to neighbouring fences by switching four connector objects on or
 * off. The pattern is a four-bit number in FenceData, serialized with ZeroFormatter into the
 * decoration's meta bytes. On load, SetMeta shows the saved pattern at once. After a short delay
 * it recomputes the pattern from the cells 6 units away in each direction and asks those
 * neighbours to recompute theirs. Disabling the fence outside quit or scene change asks the
 * neighbours to recompute again.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using ZeroFormatter;

namespace Wish
{
    public class Fence : Decoration
    {
        /// <summary>
        /// Holds the connection bitmask; SetMeta fills it from meta and SaveMeta writes it back.
        /// </summary>
        protected FenceData data;

        /// <summary>
        /// Each is toggled by one bit of data.variation in SetVisual: right 1, top 2, left 4,
        /// bottom 8.
        /// </summary>
        [SerializeField] protected GameObject leftConnector, rightConnector, topConnector, bottomConnector;

        /// <summary>
        /// Refreshes the fences found 6 units right, up, left and down of this one. GetVariation
        /// does not call back into this method, so a refresh reaches only the four direct
        /// neighbours and cannot cascade.
        /// </summary>
        void UpdateNeighbors()
        {
            Fence fence;
            if (GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(6, 0, 0), out fence))
                fence.GetVariation();
            if (GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(0, 6, 0), out fence))
                fence.GetVariation();
            if (GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(-6, 0, 0), out fence))
                fence.GetVariation();
            if (GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(0, -6, 0), out fence))
                fence.GetVariation();
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            // DeserializeMeta reads the meta bytes set by base.SetMeta and fills data through the
            // ref argument.
            DeserializeMeta(meta, ref data);

            // Shows the saved pattern right away, so the fence has connectors before the deferred
            // recompute runs.
            SetVisual();
            // The neighbour scan is deferred 0.05 s with a DOTween delayed call rather than run
            // inline; until it fires, the saved variation stays on screen.
            DOVirtual.DelayedCall(0.05f, delegate
            {
                GetVariation();
                UpdateNeighbors();
            });
        }

        public override void SaveMeta()
        {
            // base.SaveMeta runs first, then meta is overwritten with only the serialized
            // FenceData, so these bytes are what SetMeta reads back.
            base.SaveMeta();
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Skipped while the application quits, during a scene transition, or when no
            // GameManager instance exists, since UpdateNeighbors goes through
            // GameManager.Instance.
            if (GameManager.ApplicationQuitting == false && GameManager.SceneTransitioning == false && GameManager.Instance)
            {
                UpdateNeighbors();
            }
        }

        /// <summary>
        /// Inspector button that sets the stored bitmask directly; it does not call SetVisual, so
        /// the connectors change only on the next SetVisual or GetVariation.
        /// </summary>
        [Button]
        public void SetVariation(int variation)
        {
            data.variation = variation;
        }

        /// <summary>
        /// Builds the bitmask from the four neighbour cells: right adds 1, up 2, left 4, down 8.
        /// Example: fences to the right and below give 1 + 8 = 9, which SetVisual shows as the
        /// right and bottom connectors.
        /// </summary>
        void GetVariation()
        {
            Fence fence;
            data.variation = GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(6, 0, 0), out fence) ? 1 : 0;
            data.variation += GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(0, 6, 0), out fence) ? 2 : 0;
            data.variation += GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(-6, 0, 0), out fence) ? 4 : 0;
            data.variation += GameManager.Instance.TryGetObjectSubTile(Position + new Vector3Int(0, -6, 0), out fence) ? 8 : 0;
            SetVisual();
        }

        void SetVisual()
        {
            // Cases 0 to 15 cover every combination of the four bits; a value outside that range
            // matches no case and leaves the connectors as they were.
            switch (data.variation)
            {
                case 0:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(false);
                    break;
                case 1:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(false);
                    break;
                case 2:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(false);
                    break;
                case 3:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(false);
                    break;
                case 4:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(false);
                    break;
                case 5:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(false);
                    break;
                case 6:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(false);
                    break;
                case 7:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(false);
                    break;
                case 8:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(true);
                    break;
                case 9:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(true);
                    break;
                case 10:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(true);
                    break;
                case 11:
                    leftConnector.SetActive(false);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(true);
                    break;
                case 12:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(true);
                    break;
                case 13:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(false);
                    bottomConnector.SetActive(true);
                    break;
                case 14:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(false);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(true);
                    break;
                case 15:
                    leftConnector.SetActive(true);
                    rightConnector.SetActive(true);
                    topConnector.SetActive(true);
                    bottomConnector.SetActive(true);
                    break;
            }
        }
    }

    [ZeroFormattable]
    public class FenceData
    {
        /// <summary>
        /// ZeroFormatter needs the member virtual; Index(0) fixes its slot in the saved bytes, so
        /// changing it would stop previously saved meta from reading back into this field.
        /// </summary>
        [Index(0)] public virtual int variation { get; set; } = 0;
    }
}
