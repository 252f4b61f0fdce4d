/*
 * Serializable record pairing a stat increase size with the stat it applies to.
 */
using System;

namespace Wish
{
    [Serializable]
    public struct PermanentFoodStat
    {
        public StatIncrease increase;
        public StatType stat;
    }
}
