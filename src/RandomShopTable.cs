using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A merchant's pool of possible stock: GenerateShopItemList gathers the entries that can be
    /// drawn (an item and a positive weight), and each RandomItem draws one by weight.
    /// randomShopItemAmount is how many distinct entries a merchant shows from it.
    /// </summary>
    [Serializable]
    public class RandomShopTable
    {
        public List<ShopLoot> shopItems = new List<ShopLoot>();
        public int randomShopItemAmount = 1;

        private List<ShopLoot> _shopItemList = new List<ShopLoot>();
        private float _totalChance;

        public void GenerateShopItemList()
        {
            _shopItemList = new List<ShopLoot>();
            _totalChance = 0f;
            foreach (ShopLoot shopLoot in shopItems)
            {
                if (shopLoot != null && shopLoot.item && shopLoot.dropChance > 0f)
                {
                    _shopItemList.Add(shopLoot);
                    _totalChance += shopLoot.dropChance;
                }
            }
        }

        /// <summary>
        /// The drawn entry, or null when nothing can be drawn.
        /// </summary>
        public ShopLoot RandomItem()
        {
            if (_shopItemList == null || _shopItemList.Count == 0)
            {
                GenerateShopItemList();
            }
            if (_shopItemList.Count == 0)
            {
                return null;
            }
            float roll = UnityEngine.Random.Range(0f, _totalChance);
            foreach (ShopLoot shopLoot in _shopItemList)
            {
                roll -= shopLoot.dropChance;
                if (roll < 0f)
                {
                    return shopLoot;
                }
            }
            return _shopItemList[_shopItemList.Count - 1];
        }

        /// <summary>
        /// The drawn entry with a stock amount rolled from its amount range; 0 when nothing can be
        /// drawn.
        /// </summary>
        public ShopLoot RandomItem(out int amount)
        {
            ShopLoot shopLoot = RandomItem();
            amount = shopLoot != null ? UnityEngine.Random.Range(shopLoot.amount.x, shopLoot.amount.y + 1) : 0;
            return shopLoot;
        }
    }
}
