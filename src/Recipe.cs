using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A crafting recipe: the items it takes, the item it makes, how long it takes, and the
    /// progress tokens (character and world) that must all be set before it is shown.
    /// </summary>
    [CreateAssetMenu(fileName = "Recipe", menuName = "Recipe")]
    public class Recipe : SerializedScriptableObject
    {
        /// <summary>
        /// Items used per craft.
        /// </summary>
        public List<ItemInfo> input = new List<ItemInfo>();

        /// <summary>
        /// Item made per craft, with its amount.
        /// </summary>
        public ItemInfo output = new ItemInfo();

        /// <summary>
        /// In-game hours per craft, before the table's speed and perks.
        /// </summary>
        public float hoursToCraft = 1;

        /// <summary>
        /// Meals craft faster with the Farming1b perk.
        /// </summary>
        public bool isMeal;

        public List<Progress> characterProgressTokens = new List<Progress>();
        public List<Progress> worldProgressTokens = new List<Progress>();
    }
}
