/*
 * Stat bonuses and their totals. Stat is a serializable pair of a stat type and a value, with
 * tooltip formatting and arithmetic. Stats keeps a running total per type in a dictionary: Set
 * overwrites, Add accumulates and Remove subtracts. FloatRef wraps a float in a class so it can be
 * shared by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class FloatRef
    {
        public float value;
    }

    [Serializable]
    public class Stats
    {
        /// <summary>
        /// Add and Remove never delete an entry, so a type that is added and then removed by the
        /// same amount stays at 0 until Clear.
        /// </summary>
        public Dictionary<StatType, float> stats;
        public Stats()
        {
            stats = new Dictionary<StatType, float>();
        }

        public Stats(List<Stat> stats)
        {
            this.stats = new Dictionary<StatType, float>();
            // Stats of the same type in the list are summed, not overwritten.
            Add(stats);
        }

        public void Clear()
        {
            stats.Clear();
        }

        public void Set(StatType statType, float statAmount)
        {
            // Set replaces any existing total, while Add below adds to it.
            if (stats.ContainsKey(statType))
            {
                stats[statType] = statAmount;
            }
            else
            {
                stats.Add(statType, statAmount);
            }
        }

        public void Set(Stat stat)
        {
            Set(stat.statType, stat.value);
        }

        public void Add(StatType statType, float statAmount)
        {
            if (stats.ContainsKey(statType))
            {
                stats[statType] += statAmount;
            }
            else
            {
                stats.Add(statType, statAmount);
            }
        }

        public void Add(Stat stat)
        {
            Add(stat.statType, stat.value);
        }

        public void Add(List<Stat> stats)
        {
            stats.ForEach(x => Add(x));
        }

        public void Add(Stats newStats)
        {
            // Merges another Stats by adding each of its totals into this one; newStats is only
            // read.
            foreach (var stat in newStats.stats)
            {
                Add(stat.Key, stat.Value);
            }
        }

        public void Remove(StatType statType, float statAmount)
        {
            // Removing a type that has no entry is ignored, and values may go below zero.
            if (stats.ContainsKey(statType))
            {
                stats[statType] -= statAmount;
            }
        }

        public void Remove(Stat stat)
        {
            Remove(stat.statType, stat.value);
        }

        public void Remove(List<Stat> stats)
        {
            stats.ForEach(x => Remove(x));
        }

        public float GetStat(StatType statType)
        {
            // A missing type yields the default 0 from TryGetValue.
            stats.TryGetValue(statType, out float result);
            return result;
        }
    }

    [Serializable]
    [ZeroFormattable]
    public struct Stat
    {
        /// <summary>
        /// ZeroFormatter serialises fields by these indices, so changing them breaks data already
        /// saved in this format.
        /// </summary>
        [Index(0)]
        public StatType statType;
        [Index(1)]
        public float value;

        public Stat(StatType statType, float value)
        {
            this.statType = statType;
            this.value = value;
        }

        public override string ToString()
        {
            // Every line starts with "+ " and ends with a newline, so several stats can be
            // concatenated into one tooltip.
            string result = "+ ";
            switch (statType)
            {
                case StatType.AttackDamage:
                    // RoundToInt rounds halves to the nearest even number, so a value of 2.5
                    // prints as 2.
                    result += Mathf.RoundToInt(value) + " Attack Damage\n";
                    break;
                case StatType.AttackSpeed:
                    // These stats are stored as ratios and scaled by 100: an AttackSpeed of 0.15
                    // prints "+ 15% Attack Speed".
                    result += Mathf.RoundToInt(value * 100) + "% Attack Speed\n";
                    break;
                case StatType.HealthRegen:
                    // Two decimals are kept here, so 1.5 prints "+ 1.50 HP/Sec"; the decimal
                    // separator follows the current culture.
                    result += string.Format("{0:0.00}", value) + " HP/Sec\n";
                    break;
                case StatType.ManaRegen:
                    result += string.Format("{0:0.00}", value) + " Mana/Sec\n";
                    break;
                case StatType.Movespeed:
                    result += Mathf.RoundToInt(value * 100) + "% Movespeed\n";
                    break;
                case StatType.Jump:
                    result += Mathf.RoundToInt(value * 100) + "% Jump Height\n";
                    break;
                case StatType.LifeSteal:
                    // Unlike the other percentages, LifeSteal is printed without scaling, so 5
                    // prints "+ 5% Lifesteal".
                    result += Mathf.RoundToInt(value) + "% Lifesteal\n";
                    break;
                case StatType.Health:
                    result += Mathf.RoundToInt(value) + " Health\n";
                    break;
                case StatType.Mana:
                    result += Mathf.RoundToInt(value) + " Mana\n";
                    break;
                case StatType.Defense:
                    result += Mathf.RoundToInt(value) + " Defense\n";
                    break;
                case StatType.FlatDamage:
                    result += Mathf.RoundToInt(value) + " Damage to All Attacks\n";
                    break;
                case StatType.MoneyPerDay:
                    result += Mathf.RoundToInt(value) + " Money Per Day\n";
                    break;
                case StatType.RomanceBonus:
                    result += Mathf.RoundToInt(value) + " Romance Bonus\n";
                    break;
                case StatType.BonusFarmingEXP:
                    result += Mathf.RoundToInt(value) + " Bonus Farming EXP\n";
                    break;
                case StatType.BonusFishingEXP:
                    result += Mathf.RoundToInt(value) + " Bonus Fishing EXP\n";
                    break;
                case StatType.BonusCombatEXP:
                    result += Mathf.RoundToInt(value) + " Bonus Combat EXP\n";
                    break;
                case StatType.BonusMiningEXP:
                    result += Mathf.RoundToInt(value) + " Bonus Mining EXP\n";
                    break;
                case StatType.BonusCraftingEXP:
                    result += Mathf.RoundToInt(value) + " Bonus Crafting EXP\n";
                    break;
                case StatType.StunChance:
                    result += Mathf.RoundToInt(value * 100) + "% Chance to stun\n";
                    break;
                case StatType.Accuracy:
                    result += Mathf.RoundToInt(value * 100) + "% Accuracy\n";
                    break;
                case StatType.SmithingSkill:
                    result += Mathf.RoundToInt(value) + " Smithing Skill\n";
                    break;
                case StatType.FarmingSkill:
                    result += Mathf.RoundToInt(value) + " Farming Skill\n";
                    break;
                case StatType.MiningSkill:
                    result += Mathf.RoundToInt(value) + " Mining Skill\n";
                    break;
                case StatType.ExplorationSkill:
                    result += Mathf.RoundToInt(value) + " Woodcutting Skill\n";
                    break;
                case StatType.FishingSkill:
                    result += Mathf.RoundToInt(value) + " Fishing Skill\n";
                    break;
                case StatType.DamageReduction:
                    result += Mathf.RoundToInt(value * 100) + "% Damage Reduction\n";
                    break;
                case StatType.GoldPerCraft:
                    result += Mathf.RoundToInt(value) + "Gold per craft\n";
                    break;
                default:
                    // Any stat type not listed falls back to a placeholder label with the rounded
                    // value.
                    result += Mathf.RoundToInt(value) + " MISSING STAT NAME\n";
                    break;
            }
            return result;
        }

        public static Stat operator *(Stat stat, float c)
        {
            // Scales the value and keeps the type: Stat(Health, 10) * 1.5f gives Stat(Health, 15).
            return new Stat(stat.statType, stat.value * c);
        }

        public static Stat operator +(Stat stat1, Stat stat2)
        {
            // The result takes stat1's type and never checks stat2's, so both stats should be of
            // the same type.
            return new Stat(stat1.statType, (stat1.value + stat2.value));
        }
    }
}
