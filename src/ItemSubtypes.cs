/*
 * Defines the concrete item kinds (fish, crops, watering cans, animals and pets) that plug into
 * the Item base through its overrides for ID, tooltip, icon extras, refresh and the three sell
 * prices. Each kind stores its persistent state in ZeroFormatter Index properties, and its item
 * data is looked up through ItemDatabase.GetItemData. Sell prices scale the database price by
 * amount, and for fish and crops also by Item.QualitySellPriceMultiplier. Crop prices also read
 * farming profession nodes from the current save. The icon extras instantiate a quality badge or a
 * water slider under the given transform, and only the watering can keeps a reference to update
 * later.
 */
using QFSW.QC;
using UnityEngine;
using ZeroFormatter;
using System;
using Sirenix.OdinInspector;
using DG.Tweening;
using static UnityEngine.GraphicsBuffer;
using QFSW.QC.Actions;

namespace Wish
{
    /// <summary>
    /// ZeroFormatter serializes the virtual Index properties in index order and builds the object
    /// through the parameterless constructor, so new persisted fields need a new index and a
    /// virtual property.
    /// </summary>
    [ZeroFormattable]
    public class FishItem : Item
    {
        public override ItemType Type { get { return ItemType.Fish; } }
        
        [Index(0)]
        public virtual int id { get; set; }

        [Index(1)]
        public virtual float Length { get; set; }

        [Index(2)]
        public virtual ItemQuality Quality { get; set; }


        public FishItem() { }

        /// <summary>
        /// Random.Range with int arguments excludes the maximum, so a new fish gets a whole-number
        /// length from 5 to 29, stored as a float.
        /// </summary>
        public FishItem(int id)
        {
            this.id = id;
            this.Length = UnityEngine.Random.Range(5, 30);
            this.Quality = ItemQuality.Normal;
        }

        /// <summary>
        /// Fish with the same id and quality count as equal whatever their lengths, so a 12 and a
        /// 25 length fish of one kind and quality compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            FishItem item = obj as FishItem;
            return item != null && item.ID() == this.ID() && item.Quality == this.Quality;
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop = false)
        {
            ItemData dat = ItemDatabase.GetItemData(this);
            // Length is formatted to one decimal place, so 12 shows as "12.0".
            tooltip.SetText(dat.name, "Length: " + string.Format("{0:0.0}", this.Length) + $"\nQuality: " + this.Quality + "\nSell Price: " + SellPrice(amount) + GOLD_ICON);
        }

        public override void Equip()
        {

        }

        /// <summary>
        /// The default case returns before any badge is created, so only the four listed qualities
        /// get one; Normal maps to the bronze prefab, Rare to silver, Epic to gold and Legendary to
        /// the legendary prefab.
        /// </summary>
        public override void SetupItemIconExtra(Transform extra)
        {
            switch (this.Quality)
            {
                default: return;
                case ItemQuality.Normal:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.bronzeQuality, extra.transform);
                    break;
                case ItemQuality.Rare:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.silverQuality, extra.transform);
                    break;
                case ItemQuality.Epic:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.goldQuality, extra.transform);
                    break;
                case ItemQuality.Legendary:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.legendaryQuality, extra.transform);
                    break;
            }
        }

        public override void UpdateItem()
        {
        }

        /// <summary>
        /// The product is truncated to an int only after multiplying by the amount, so fractional
        /// prices add up over a stack before rounding down.
        /// </summary>
        public override int SellPrice(int amount)
        {
            return (int)(ItemDatabase.GetItemData(this).sellPrice * Item.QualitySellPriceMultiplier(this.Quality) * amount);
        }

        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }
    }

    /// <summary>
    /// Crops carry only id and quality, so two crops are equal when both of them match.
    /// </summary>
    [ZeroFormattable]
    public class CropItem : Item
    {
        public override ItemType Type { get { return ItemType.Crop; } }
        [Index(0)]
        public virtual int id { get; set; }
        [Index(1)]
        public virtual ItemQuality Quality { get; set; }

        public CropItem() { }

        public CropItem(int id)
        {
            this.id = id;
            this.Quality = ItemQuality.Normal;
        }


        public override bool Equals(object obj)
        {
            CropItem item = obj as CropItem;
            return item != null && item.ID() == this.ID() && item.Quality == this.Quality;
        }

        public override int ID()
        {
            return id;
        }

        /// <summary>
        /// The ticket price is shown only when it is strictly higher than the gold price, so on a
        /// tie, including both zero, the gold price is shown.
        /// </summary>
        public override void GetToolTip(Tooltip tooltip, int amount, bool shop = false)
        {
            ItemData dat = ItemDatabase.GetItemData(this);
            int goldAmount = SellPrice(amount);
            int ticketAmount = TicketSellPrice(amount);
            if (ticketAmount > goldAmount)
                tooltip.SetText(dat.name, $"Quality: {Quality}\nSell Price: {ticketAmount}{TICKET_ICON}");
            else
                tooltip.SetText(dat.name, $"Quality: {Quality}\nSell Price: {goldAmount}{GOLD_ICON}");
        }

        public override void Equip()
        {

        }

        public override void SetupItemIconExtra(Transform extra)
        {
            switch (this.Quality)
            {
                default: return;
                case ItemQuality.Normal:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.bronzeQuality, extra.transform);
                    break;
                case ItemQuality.Rare:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.silverQuality, extra.transform);
                    break;
                case ItemQuality.Epic:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.goldQuality, extra.transform);
                    break;
                case ItemQuality.Legendary:
                    UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.legendaryQuality, extra.transform);
                    break;
            }
        }

        public override void UpdateItem()
        {
        }

        /// <summary>
        /// The price is built in three steps: the database price plus 7 for each of the Farming3c
        /// and Farming7c nodes, times the quality multiplier and amount, times 1.1 when Farming1c
        /// is set.
        /// </summary>
        public override int SellPrice(int amount)
        {
            float farmingBonus = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming1c") ? 1.1f : 1f;
            float sellPrice = ItemDatabase.GetItemData(this).sellPrice;
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming3c"))
            {
                sellPrice += 7f;
            }
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming7c"))
            {
                sellPrice += 7f;
            }
            // Worked example: a base of 10 with both +7 nodes gives 24; with a multiplier of 1, an
            // amount of 2 and Farming1c, 24 × 2 × 1.1 = 52.8, truncated to 52.
            return (int)(sellPrice * Item.QualitySellPriceMultiplier(this.Quality) * amount * farmingBonus);
        }

        /// <summary>
        /// Ticket prices get the Farming1c 1.1 factor and the quality multiplier but not the flat
        /// +7 bonuses added to the gold price.
        /// </summary>
        public override int TicketSellPrice(int amount)
        {
            float farmingBonus = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming1c") ? 1.1f : 1f;
            return (int)(ItemDatabase.GetItemData(this).ticketSellPrice * Item.QualitySellPriceMultiplier(this.Quality) * amount * farmingBonus);
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }
    }

    [ZeroFormattable]
    public class WateringCanItem : Item 
    {
        public override ItemType Type { get { return ItemType.WateringCan; } }
        [Index(0)]
        public virtual int id { get; set; }

        [Index(1)]
        public virtual int WaterAmount { get; set; }

        /// <summary>
        /// The slider has no Index, so it is never serialized and is null until SetupItemIconExtra
        /// creates one for the icon.
        /// </summary>
        UnityEngine.UI.Slider slider;

        public WateringCanItem() { }

        /// <summary>
        /// A new can starts full, at the capacity given by its WateringCanData.
        /// </summary>
        public WateringCanItem(int id) 
        { 
            this.id = id;
            this.WaterAmount = ItemDatabase.GetItemData<WateringCanData>(id).waterCapacity; 
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop = false)
        {
            ItemData dat = ItemDatabase.GetItemData(this);
            tooltip.SetText(dat.name, "Uses: "+ WaterAmount + "/" + ItemDatabase.GetItemData<WateringCanData>(id).waterCapacity + "\nSell Price: " + (SellPrice(amount)) + GOLD_ICON);
        }

        public override void Equip()
        {

        }

        /// <summary>
        /// The cast to float avoids integer division; 3 uses out of 10 gives 0.3 instead of 0.
        /// </summary>
        public override void SetupItemIconExtra(Transform extra)
        {
            slider = UnityEngine.Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.wateringCanSlider, extra.transform).GetComponent<UnityEngine.UI.Slider>();
            slider.value = WaterAmount / (float)ItemDatabase.GetItemData<WateringCanData>(id).waterCapacity;
        }

        /// <summary>
        /// Unity's boolean check on the slider is false while it is unset or destroyed, so
        /// refreshing an item that no icon shows does nothing.
        /// </summary>
        public override void UpdateItem()
        {
            if (slider)
                slider.value = WaterAmount / (float)ItemDatabase.GetItemData<WateringCanData>(id).waterCapacity;
        }

        /// <summary>
        /// The watering can's gold price ignores how much water is left and has no quality factor.
        /// </summary>
        public override int SellPrice(int amount)
        {
            return (int)(ItemDatabase.GetItemData(this).sellPrice * amount);
        }

        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }
    }

    [ZeroFormattable]
    public class AnimalItem : Item
    {
        public override ItemType Type { get { return ItemType.Animal; } }
        [Index(0)]
        public virtual int id { get; set; }

        [Index(1)]
        public virtual AnimalPositionData animalData { get; set; }

        public AnimalItem() { }

        /// <summary>
        /// A new animal is placed at 0,0 in the scene that is active when it is created, with
        /// hunger 5 and a random unique ID from 0 up to but not including int.MaxValue.
        /// </summary>
        public AnimalItem(int id)
        {
            this.id = id;

            animalData = new AnimalPositionData()
            {
                x = 0,
                y = 0,
                id = (ushort)id,
                scene = ScenePortalManager.ActiveSceneIndex,
                uniqueID = UnityEngine.Random.Range(0, int.MaxValue),
                hunger = 5
            };
            Debug.Log("New pet animal unique id " + animalData.uniqueID);
        }

        public override int ID()
        {
            return id;
        }

        /// <summary>
        /// Unlike fish and crops, the tooltip shows the database description followed by the gold
        /// price for the given amount.
        /// </summary>
        public override void GetToolTip(Tooltip tooltip, int amount, bool shop = false)
        {
            ItemData dat = ItemDatabase.GetItemData(this);
            tooltip.SetText(dat.name, $"{dat.description}\nSell Price: {SellPrice(amount)}{GOLD_ICON}");
        }

        public override void Equip()
        {

        }

        public override void SetupItemIconExtra(Transform extra)
        {
        }

        public override void UpdateItem()
        {
        }

        public override int SellPrice(int amount)
        {
            return (int)(ItemDatabase.GetItemData(this).sellPrice * amount);
        }

        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }
    }

    [ZeroFormattable]
    public class PetItem : Item
    {
        public override ItemType Type { get { return ItemType.Pet; } }
        [Index(0)]
        public virtual int id { get; set; }

        [Index(1)]
        public virtual PetPositionData petData { get; set; }

        public PetItem() { }

        /// <summary>
        /// Pets get the same initial position data as animals, stored in a PetPositionData instead.
        /// </summary>
        public PetItem(int id)
        {
            this.id = id;

            petData = new PetPositionData()
            {
                x = 0,
                y = 0,
                id = (ushort)id,
                scene = ScenePortalManager.ActiveSceneIndex,
                uniqueID = UnityEngine.Random.Range(0, int.MaxValue),
                hunger = 5
            };
            Debug.Log("New pet animal unique id " + petData.uniqueID);
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop = false)
        {
            ItemData dat = ItemDatabase.GetItemData(this);
            tooltip.SetText(dat.name, $"{dat.description}\nSell Price: {SellPrice(amount)}{GOLD_ICON}");
        }

        public override void Equip()
        {

        }

        public override void SetupItemIconExtra(Transform extra)
        {
        }

        public override void UpdateItem()
        {
        }

        /// <summary>
        /// Pet prices scale only with amount, with no quality factor, and the ticket and orb prices
        /// are always 0.
        /// </summary>
        public override int SellPrice(int amount)
        {
            return (int)(ItemDatabase.GetItemData(this).sellPrice * amount);
        }

        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }
    }
}
