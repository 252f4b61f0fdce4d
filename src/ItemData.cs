using QFSW.QC;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using UnityEngine;
using ZeroFormatter;
using ZeroFormatter.Segments;

namespace Wish
{
    /// <summary>
    /// Slot entry pairing an item and its count with the slot it sits in.
    /// </summary>
    public class SlotItemData
    {
        public Item item;
        public int amount;
        public int slotNumber;
        public Slot slot;

        public SlotItemData(Item item, int amount, int slotNumber, Slot slot)
        {
            this.item = item;
            this.amount = amount;
            this.slotNumber = slotNumber;
            this.slot = slot;
        }

        /// <summary>
        /// Clears the entry by putting an id 0 NormalItem in place of null, so item is never null
        /// after this; slotNumber and slot are kept.
        /// </summary>
        public void RemoveItem()
        {
            item = new NormalItem(0);
            amount = 0;
        }
    }

    /// <summary>
    /// The fixed data of one kind of item, shared by every Item with its id; ItemDatabase holds
    /// one per id.
    /// </summary>
    [Serializable]
    public class ItemData : SerializedScriptableObject
    {
        public int id;
        public string description;
        public Sprite icon;
        public ItemRarity rarity;
        public ItemCategory category;
        public bool canTrash = true;
        public int stackSize = 99;
        public float sellPrice;
        public float ticketSellPrice;
        public bool isForageable;
    }

    [Serializable]
    public class ItemInfo
    {
        public ItemData item;
        public int amount = 1;
    }
}
