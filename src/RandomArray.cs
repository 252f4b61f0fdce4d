using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A drop table: each roll picks one entry, weighted by its dropChance, and an amount between
    /// the entry's dropAmount bounds (inclusive). An entry with no item is a roll that drops
    /// nothing.
    /// </summary>
    [Serializable]
    public class RandomArray
    {
        public List<Loot> drops = new List<Loot>();

        public int Length => drops.Count;

        /// <summary>
        /// The rolled item, or null when the table is empty or the roll hit an empty entry.
        /// </summary>
        public ItemData RandomItem(out int amount)
        {
            amount = 0;
            if (drops.Count == 0)
            {
                return null;
            }
            float total = 0f;
            foreach (Loot loot in drops)
            {
                total += Mathf.Max(0f, loot.dropChance);
            }
            Loot picked = drops[drops.Count - 1];
            if (total <= 0f)
            {
                // With no weights every entry is equally likely.
                picked = drops[UnityEngine.Random.Range(0, drops.Count)];
            }
            else
            {
                float roll = UnityEngine.Random.Range(0f, total);
                foreach (Loot loot in drops)
                {
                    roll -= Mathf.Max(0f, loot.dropChance);
                    if (roll < 0f)
                    {
                        picked = loot;
                        break;
                    }
                }
            }
            if (picked.drop == null)
            {
                return null;
            }
            amount = UnityEngine.Random.Range(picked.dropAmount.x, picked.dropAmount.y + 1);
            return picked.drop;
        }
    }
}
