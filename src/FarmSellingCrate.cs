/*
 * Chest variant that works as an overnight sales bin. Saved chest metadata fills its selling
 * inventory. At the overnight update every valid stored item is turned into money, tickets and
 * orbs for the local player. The stored contents are then replaced with an empty chest.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wish
{
    public class FarmSellingCrate : Chest
    {

        public override void SetMeta(DecorationPositionData decorationData)
        {
            meta = decorationData.meta;
            Decoration.DeserializeMeta<ChestData>(decorationData.meta, ref data);
            // Clearing first keeps items from a previously loaded save from mixing with the new
            // ones.
            sellingInventory.ClearInventory();
            sellingInventory.LoadInventory(data.items);
        }

        public override void UpdateMetaOvernight(ref DecorationPositionData decorationData)
        {
            if (Decoration.DeserializeMeta<ChestData>(decorationData.meta, ref data))
            {
                foreach (KeyValuePair<short, InventoryItemData> item in data.items)
                {
                    // Entries whose item ID is not valid in the item database are skipped and earn
                    // nothing.
                    if (ItemDatabase.ValidID(item.Value.Item.ID()))
                    {
                        Player.Instance.AddMoney(item.Value.Item.SellPrice(item.Value.Amount));
                        Player.Instance.AddTickets(item.Value.Item.TicketSellPrice(item.Value.Amount));
                        Player.Instance.AddOrbs(item.Value.Item.OrbSellPrice(item.Value.Amount));
                    }
                }
            }

            // This runs even when deserialization fails, so the crate is always emptied overnight.
            decorationData.meta = ZeroFormatter.ZeroFormatterSerializer.Serialize(new ChestData());
        }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                // The point sits a sixth of the crate width right of its position, nudged slightly
                // down and forward. It is then moved about 0.707 up and 0.707 toward negative z, a
                // unit step along a 45-degree diagonal.
                InteractionInfo info = new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6, -(0.005f), -(0.005f)) + new Vector3(0f, 5 / Mathf.Sqrt(50f), -5 / Mathf.Sqrt(50f)),
                };

                info.interactionText = new List<string>()
                {
                    "出售物品"
                };

                return info;
            }
        }
    }
}
