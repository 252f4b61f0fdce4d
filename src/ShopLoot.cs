using System;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One item a shop can stock: its prices in coins, orbs and tickets, the stock amount range
    /// (x to y inclusive) and its weight when a RandomShopTable draws.
    /// </summary>
    [Serializable]
    public class ShopLoot
    {
        public ItemData item;
        public int price;
        public int orbs;
        public int tickets;
        public Vector2Int amount = Vector2Int.one;
        public float dropChance = 1f;
    }
}
