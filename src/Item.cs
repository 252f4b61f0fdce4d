/*
 * Defines the saved item types, which ZeroFormatter reads back as a union chosen by Type. Each
 * instance carries only an id and per-copy state such as quality, armor stats or the leftovers
 * flag. Every method fetches the shared per-kind data (name, description, base sell price, flags)
 * from ItemDatabase through GetItemData. Sell prices start from the database price times the stack
 * amount. They are scaled by bonuses from skill nodes in the current save's professions and then
 * truncated to int. Tooltips build rich text around those prices and pass a title and body to
 * Tooltip.SetText.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.Utilities;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// When data is read back, the Type value selects which of these classes is built, so each
    /// listed class needs its own ItemType.
    /// </summary>
    [Union(typeof(NormalItem), typeof(ArmorItem), typeof(FoodItem), typeof(FishItem), typeof(CropItem), typeof(WateringCanItem), typeof(AnimalItem), typeof(PetItem))]
    public abstract class Item
    {
        /// <summary>
        /// Rich-text sprite tags are appended right after a price number, and the leading space
        /// keeps the icon apart from the digits. Of these three, the prices built below use only
        /// the gold icon.
        /// </summary>
        public const string GOLD_ICON = " <sprite=\"gold_icon\" index=0>";
        public const string ORB_ICON = " <sprite=\"orb_icon\" index=0>";
        public const string TICKET_ICON = " <sprite=\"ticket_icon\" index=0>";

		/// <summary>
		/// The discriminator is written with each item, and subclasses return a constant rather
		/// than storing it as an indexed property.
		/// </summary>
		[UnionKey]
        public abstract ItemType Type { get; }
		public abstract int ID();
        public abstract void GetToolTip(Tooltip tooltip, int amount, bool shop);
        public abstract void Equip();
        public abstract void SetupItemIconExtra(Transform extra);
        public abstract void UpdateItem();
        /// <summary>
        /// SellPrice and its ticket and orb variants price a whole stack of amount, not a single
        /// unit.
        /// </summary>
        public abstract int SellPrice(int amount);
        public abstract int TicketSellPrice(int amount);
        public abstract int OrbSellPrice(int amount);

        /// <summary>
        /// Scales a base price by quality, so a base of 10 at Rare gives 11. Any enum value not
        /// listed falls through to 1.0.
        /// </summary>
        public static float QualitySellPriceMultiplier(ItemQuality quality)
        {
            switch (quality)
            {
                case ItemQuality.Normal:
                    return 1.0f;

                case ItemQuality.Rare:
                    return 1.1f;

                case ItemQuality.Epic:
                    return 1.2f;

                case ItemQuality.Legendary:
                    return 1.3f;
            }
            return 1.0f;
        }

        /// <summary>
        /// Two items are equal whenever their ids match, regardless of subclass or per-copy state.
        /// Subclasses that carry extra state override this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Item i)
                return i.ID() == ID();
            return false;
        }
    }

    [ZeroFormattable]
    public class ArmorItem : Item
    {
        public override ItemType Type
        {
            get
            {
                return ItemType.Armor;
            }
        }

        /// <summary>
        /// Each Index number is the property's slot in saved data, so renumbering or reusing one
        /// changes how existing saves are read.
        /// </summary>
        [Index(0)]
        public virtual int id { get; set; }
        [Index(1)]
        public virtual IList<Stat> Stats { get; set; }
        [Index(2)]
        public virtual ItemQuality Quality { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization, which leaves Stats null and Quality at
        /// its default until the saved values are filled in.
        /// </summary>
        public ArmorItem()
        {
        }
        /// <summary>
        /// A fresh armor piece starts with an empty stat list, so the stat loop in the tooltip can
        /// run, and at Normal quality.
        /// </summary>
        public ArmorItem(int id)
        {
            this.id = id;
            Stats = new List<Stat>();
            Quality = ItemQuality.Normal;
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop)
        {
            ArmorData armorData = ItemDatabase.GetItemData<ArmorData>(this);

            string quality = "";
            // The quality word appears only when the data marks this armor as having quality and
            // the copy is above Normal, for example "(Epic <armor type>)". Otherwise only the
            // armor type is shown.
            if (armorData.hasQuality && Quality != ItemQuality.Normal)
            {
                quality = "<i>(" + Quality + " " + armorData.armorType.ToString() + ")</i>\n";
            }
            else
            {
                quality = "<i>(" + armorData.armorType.ToString() + ")</i>\n";
            }

            // A null, empty or whitespace description adds nothing, and any other description gets
            // its own line.
            string description = armorData.description.IsNullOrWhitespace() ? "" : (armorData.description + "\n");

            // Each stat's string form is appended directly, with no separator added here.
            foreach (var stat in Stats)
            {
                description += stat;
            }

            // A requiredLevel of 0 or less shows no requirement. Otherwise the line turns red when
            // the save's combat level is below the requirement.
            if (armorData.requiredLevel > 0)
            {
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].level >= armorData.requiredLevel)
                    description += "Requires Combat Level " + armorData.requiredLevel + "\n";
                else
                    description += "<color=#C6281D>Requires Combat Level " + armorData.requiredLevel + "</color>\n";
            }

            // The equip hint and the price of the whole stack come last.
            tooltip.SetText(armorData.name, quality + description + "<color=#6B7DA1>(Right click to equip)</color>" +
                "\nSell Price: " + SellPrice(amount) + GOLD_ICON);
        }

        public override void Equip()
        {

        }

        public override void SetupItemIconExtra(Transform extra)
        {
            // Adds a badge prefab as a child of extra: Normal gets bronze, Rare silver, Epic gold
            // and Legendary the legendary badge, and other values get none. Each call instantiates
            // a new badge.
            switch (Quality)
            {
                case ItemQuality.Normal:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.bronzeQuality, extra.transform);
                    break;
                case ItemQuality.Rare:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.silverQuality, extra.transform);
                    break;
                case ItemQuality.Epic:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.goldQuality, extra.transform);
                    break;
                case ItemQuality.Legendary:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.legendaryQuality, extra.transform);
                    break;
            }
        }

        public override void UpdateItem()
        {
        }

        /// <summary>
        /// Quality does not affect armor price, but the Mining4b node gives a 1.2 multiplier. A
        /// base of 7 for one piece gives 8.4, which is truncated to 8.
        /// </summary>
        public override int SellPrice(int amount)
        {
            float multiplier = 1;
            ItemData itemData = ItemDatabase.GetItemData(this);
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode("Mining4b", true))
            {
                multiplier *= 1.2f;
            }
            return (int)(itemData.sellPrice * amount * multiplier);
        }

        /// <summary>
        /// Armor has no ticket or orb price.
        /// </summary>
        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            return false;
        }
    }

    [ZeroFormattable]
    public class NormalItem : Item
    {
        public override ItemType Type
        {
            get
            {
                return ItemType.Normal;
            }
        }

        /// <summary>
        /// A normal item saves only its id.
        /// </summary>
        [Index(0)]
        public virtual int id { get; set; }

        public NormalItem()
        {
        }
        public NormalItem(int id)
        {
            this.id = id;
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop)
        {
            ItemData itemData = ItemDatabase.GetItemData(this);
            int sellPrice = SellPrice(amount);
            // The price line is dropped when SellPrice returns 0, as with a base of 0.4 for one
            // item, which truncates to 0.
            tooltip.SetText(itemData.name, itemData.description + (sellPrice == 0 ? "" : "\nSell Price: " + sellPrice + GOLD_ICON));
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
            float multiplier = 1;
            ItemData itemData = ItemDatabase.GetItemData(this);
            // Only forageable items can get the 1.2 bonus, and only when the Exploration
            // profession reports the Foraging7c node.
            if (itemData.isForageable)
            {
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging7c", true))
                {
                    multiplier *= 1.2f;
                }
            }
            return (int)(itemData.sellPrice * amount * multiplier);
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
    public class FoodItem : Item
    {
        public override ItemType Type
        {
            get
            {
                return ItemType.Food;
            }
        }

        [Index(0)]
        public virtual int id { get; set; }
        /// <summary>
        /// Quality and Leftovers are saved with the id, and Equals compares both, so foods with the
        /// same id but different quality or leftovers status count as different items.
        /// </summary>
        [Index(1)]
        public virtual ItemQuality Quality { get; set; }
        [Index(2)]
        public virtual bool Leftovers { get; set; }

        public FoodItem()
        {
        }
        public FoodItem(int id)
        {
            this.id = id;
            Quality = ItemQuality.Normal;
            Leftovers = false;
        }

        public override int ID()
        {
            return id;
        }

        public override void GetToolTip(Tooltip tooltip, int amount, bool shop)
        {
            FoodData foodData = ItemDatabase.GetItemData<FoodData>(this);
            string leftovers = Leftovers ? "<i>(Leftovers)</i>\n" : "";
            // The stat name here comes from the enum name lowercased, not from StatString, so
            // HealthRegen reads "healthregen".
            string description = foodData.description + "\nProvides a " +
                StatIncreaseString(foodData.foodStat.increase) + " amount of max " + foodData.foodStat.stat.ToString().ToLower() + " permanently.\n";
            // The health and mana lines appear only when the value is positive.
            if (foodData.health > 0)
                description += "+ " + foodData.health + " health\n";
            if (foodData.mana > 0)
                description += "+ " + foodData.mana + " mana\n";

            tooltip.SetText(foodData.name, leftovers + description + "Quality: " + Quality +
                "\nSell Price: " + SellPrice(amount) + GOLD_ICON);

        }
        /// <summary>
        /// Any value not listed falls back to "very small".
        /// </summary>
        public string StatIncreaseString(StatIncrease increase)
        {
            switch (increase)
            {
                case StatIncrease.VerySmall:
                    return "very small";
                case StatIncrease.Small:
                    return "small";
                case StatIncrease.Moderate:
                    return "moderate";
                case StatIncrease.Large:
                    return "large";
                case StatIncrease.Huge:
                    return "huge";
            }
            return "very small";

        }
        /// <summary>
        /// AttackSpeed, Movespeed, Jump and any unlisted stat break out of the switch and return
        /// the plain enum name.
        /// </summary>
        public string StatString(StatType stat)
        {
            switch (stat)
            {
                case StatType.AttackDamage:
                    return "attack damage";
                case StatType.AttackSpeed:
                    break;
                case StatType.HealthRegen:
                    return "health regen";
                case StatType.ManaRegen:
                    return "mana regen";
                case StatType.Movespeed:
                    break;
                case StatType.Jump:
                    break;
                case StatType.MagicDamage:
                    return "magic damage";
            }
            return stat.ToString();
        }

        public override void Equip()
        {

        }

        public override void SetupItemIconExtra(Transform extra)
        {
            switch (Quality)
            {
                case ItemQuality.Normal:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.bronzeQuality, extra.transform);
                    break;
                case ItemQuality.Rare:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.silverQuality, extra.transform);
                    break;
                case ItemQuality.Epic:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.goldQuality, extra.transform);
                    break;
                case ItemQuality.Legendary:
                    Object.Instantiate(SingletonBehaviour<Prefabs>.Instance.legendaryQuality, extra.transform);
                    break;
            }
        }

        public override void UpdateItem()
        {
        }

        /// <summary>
        /// Multipliers compound: 1.75 for a fruit with Foraging4c, 1.2 for a meal with Farming3b,
        /// 0.5 for leftovers, and then the quality factor.
        /// </summary>
        public override int SellPrice(int amount)
        {
            FoodData foodData = ItemDatabase.GetItemData<FoodData>(this);
            float multiplier = 1;
            if (foodData.isFruit)
            {
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging4c", true))
                {
                    multiplier *= 1.75f;
                }
            }
            if (foodData.isMeal)
            {
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming3b", true))
                {
                    multiplier *= 1.2f;
                }
            }
            // Leftovers halve the price after any fruit or meal bonus.
            if (Leftovers)
            {
                multiplier *= 0.5f;
            }
            // Base 10, amount 3, fruit with Foraging4c, leftovers and Epic quality gives 10 × 3 ×
            // 0.875 × 1.2 = 31.5, which is truncated to 31.
            return (int)(foodData.sellPrice * amount * multiplier * QualitySellPriceMultiplier(Quality));
        }

        public override int TicketSellPrice(int amount)
        {
            return 0;
        }

        public override int OrbSellPrice(int amount)
        {
            return 0;
        }

        /// <summary>
        /// Equality requires a FoodItem with the same id, quality and leftovers flag. A null value
        /// or any other type compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            FoodItem food = obj as FoodItem;
            return food != null && food.ID() == ID() && food.Quality == Quality && food.Leftovers == Leftovers;
        }
    }

}
