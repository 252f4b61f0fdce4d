using QFSW.QC;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// How much an NPC's relationship moves when given this item.
        /// </summary>
        public int hearts;
        /// <summary>
        /// The held-item prefab the player uses when this item is selected, if any.
        /// </summary>
        public UseItem useItem;

        /// <summary>
        /// The name in its rarity's colour, for dialogue and tooltips.
        /// </summary>
        public string FormattedName
        {
            get
            {
                switch (rarity)
                {
                    case ItemRarity.Uncommon:
                        return "<color=#5FD35F>" + name + "</color>";
                    case ItemRarity.Rare:
                        return "<color=#4F8FE8>" + name + "</color>";
                    case ItemRarity.Epic:
                        return "<color=#B25FE8>" + name + "</color>";
                    case ItemRarity.Legendary:
                        return "<color=#F0A020>" + name + "</color>";
                    default:
                        return name;
                }
            }
        }

        /// <summary>
        /// A new item of this kind, as an Item of the class that matches the data.
        /// </summary>
        public Item GenerateItem()
        {
            switch (this)
            {
                case ArmorData armorData:
                    return armorData.GenerateArmorItem();
                case FoodData _:
                    return new FoodItem(id);
                case WateringCanData _:
                    return new WateringCanItem(id);
                case FishData _:
                    return new FishItem(id);
                case AnimalData _:
                    return new AnimalItem(id);
                case PetData _:
                    return new PetItem(id);
                default:
                    return new NormalItem(id);
            }
        }

        /// <summary>
        /// A crafted item: food made from ingredients of a quality takes the average quality of
        /// the ingredients that have one.
        /// </summary>
        public Item GenerateItem(List<ItemAmount> inputs)
        {
            Item item = GenerateItem();
            List<ItemQuality> qualities = new List<ItemQuality>();
            foreach (ItemAmount input in inputs)
            {
                switch (input.item)
                {
                    case FoodItem food:
                        qualities.Add(food.Quality);
                        break;
                    case CropItem crop:
                        qualities.Add(crop.Quality);
                        break;
                    case FishItem fish:
                        qualities.Add(fish.Quality);
                        break;
                }
            }
            if (item is FoodItem foodItem && qualities.Count > 0)
            {
                foodItem.Quality = (ItemQuality)(int)qualities.Average(q => (int)q);
            }
            return item;
        }
    }

    [Serializable]
    public class ItemInfo
    {
        public ItemData item;
        public int amount = 1;
    }
}
