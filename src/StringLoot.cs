/*
 * Serializable loot entry that names its drop by string and gives a chance.
 */
using System;
namespace Wish
{
    [Serializable]
    public struct StringLoot
    {
        public string drop;
        public float dropChance;
    }
}
