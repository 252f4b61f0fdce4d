using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A weighted list of names (such as fish prefab names): each roll picks one by its
    /// dropChance.
    /// </summary>
    [Serializable]
    public class RandomStringArray
    {
        public List<StringLoot> items = new List<StringLoot>();

        /// <summary>
        /// The rolled name, or null when the list is empty.
        /// </summary>
        public string RandomItem()
        {
            if (items.Count == 0)
            {
                return null;
            }
            float total = 0f;
            foreach (StringLoot loot in items)
            {
                total += Mathf.Max(0f, loot.dropChance);
            }
            if (total <= 0f)
            {
                // With no weights every name is equally likely.
                return items[UnityEngine.Random.Range(0, items.Count)].drop;
            }
            float roll = UnityEngine.Random.Range(0f, total);
            foreach (StringLoot loot in items)
            {
                roll -= Mathf.Max(0f, loot.dropChance);
                if (roll < 0f)
                {
                    return loot.drop;
                }
            }
            return items[items.Count - 1].drop;
        }
    }
}
