/*
 * Serializable loot entry holding item data, a drop chance and an amount stored as a Vector2Int.
 */
using System;
using UnityEngine;

namespace Wish
{
    [Serializable]
    public struct Loot
    {
        public ItemData drop;
        public float dropChance;
        public Vector2Int dropAmount;
    }
}
