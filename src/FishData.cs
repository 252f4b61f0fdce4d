using System;

namespace Wish
{
    /// <summary>
    /// A fish's item data.
    /// </summary>
    [Serializable]
    public class FishData : ItemData
    {
        /// <summary>
        /// Exploration EXP for catching one, before the quality multiplier.
        /// </summary>
        public float experience;
    }
}
