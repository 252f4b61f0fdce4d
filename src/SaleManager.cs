/*
 * Builds and caches shop stock. On Awake, ResetShops clears the per-SaleType cache and rolls every
 * merchant table's random shops into merchantItems, one item list per RandomShopTable. GetShopItem
 * fills the per-SaleType cache lazily: the first request makes an eight-slot list, then each empty
 * slot up to the requested index is filled by GenerateRandomItems. That method rolls from the
 * first random table of the sale type and redraws to avoid item ids already in the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wish
{


    public class SaleManager : SingletonBehaviour<SaleManager>
    {
        public Dictionary<SaleType, MerchantTable> saleTables;
        public List<MerchantTable> merchantTables;
        [HideInInspector] public Dictionary<MerchantTable, List<List<ShopLoot>>> merchantItems = new Dictionary<MerchantTable, List<List<ShopLoot>>>();
        private Dictionary<SaleType, List<ShopLootAmount>> shopItems = new Dictionary<SaleType, List<ShopLootAmount>>();

        private void Awake()
		{
            ResetShops();
		}

        public void GenerateMerchantShops()
		{
            foreach(MerchantTable merchant in merchantTables)
			{
                // Replacing the merchant's list drops any stock rolled before, so calling this
                // again rerolls every merchant.
                merchantItems[merchant] = new List<List<ShopLoot>>();
                foreach (RandomShopTable shop in merchant.randomShopItems)
                {
                    shop.GenerateShopItemList();
                    // Generate common loot tables
                    List<ShopLoot> currentItems = new List<ShopLoot>();
                    for (var i = 0; i < shop.randomShopItemAmount; i++)
                    {
                        int attempts = 0;
                        ShopLoot shopLoot;
                        // Draws until the item is not already in this shop's list or more than 30
                        // draws have been made.
                        do
                        {
                            shopLoot = shop.RandomItem();
                            attempts++;
                        } while (currentItems.Contains(shopLoot) && attempts <= 30);
                        // Once 30 or more draws have been used, this shop stops growing and keeps
                        // the items found so far, even if fewer than randomShopItemAmount.
                        if (attempts >= 30)
						{
                            Debug.Log("Couldn't find enough items");
                            break;
						}
                        currentItems.Add(shopLoot);
                    }
                    Debug.Log("Adding " + currentItems.Count + " " + merchant);
                    merchantItems[merchant].Add(currentItems);
                }
            }
		}

        /// <summary>
        /// Returns null when the sale type has no table or the table has no random shops; only the
        /// first random shop is rolled, and null slots in currentItems are skipped in the duplicate
        /// check.
        /// </summary>
        public ShopLootAmount GenerateRandomItems(SaleType saleType, ref List<ShopLootAmount> currentItems)
        {
            if (saleTables.TryGetValue(saleType, out MerchantTable merchantTable) && merchantTable.randomShopItems != null && merchantTable.randomShopItems.Count > 0)
            {
                saleTables[saleType].randomShopItems[0].GenerateShopItemList();
                // Generate common loot tables
                int attempts = 0;
                ShopLootAmount shopLootAmount;
                do
                {
                    shopLootAmount = new ShopLootAmount() { shopLoot = saleTables[saleType].randomShopItems[0].RandomItem(out var amount), amount = amount };
                    attempts++;
                    Debug.Log("Attempts: " + attempts + " " + shopLootAmount.shopLoot.item.id + " " + currentItems.Any(x => x != null && x.shopLoot.item.id == shopLootAmount.shopLoot.item.id));
                } while (currentItems.Any(x => x != null && x.shopLoot.item.id == shopLootAmount.shopLoot.item.id) && attempts < 30);
                return shopLootAmount;
            }
            else
			{
                return null;
			}
        }

        // Gets the current shopItem from the SOURCE, if it doesn't exist generate it
        public ShopLootAmount GetShopItem(SaleType saleType, int index)
        {
            // Get random item and add it to the dictionary
            if (!shopItems.TryGetValue(saleType, out var shop) || shop.Count < index + 1 || shop[index] == null)
			{
                if(!shopItems.ContainsKey(saleType))
				{
                    shopItems[saleType] = new List<ShopLootAmount>();
                    // A new sale type starts with eight empty slots.
                    for(int i = 0; i < 8; i++)
					{
                        shopItems[saleType].Add(null);
					}
				}
                // Go at least until index
                for (int i = 0; i <= index; i++)
				{
                    if (shopItems[saleType][i] == null)
                    {
                        var currentItems = shopItems[saleType];
                        var shopLootAmount = GenerateRandomItems(saleType, ref currentItems);
                        // A null result is stored as is, so the next request for this slot tries
                        // again.
                        shopItems[saleType][i] = shopLootAmount;
                    }
                }
            }
            return shopItems[saleType][index];
        }

        public void ResetShops()
		{
            // Clearing this cache makes the next GetShopItem call roll fresh items for every sale
            // type.
            shopItems = new Dictionary<SaleType, List<ShopLootAmount>>();
            GenerateMerchantShops();
        }


	}


    /// <summary>
    /// Pairs a loot entry with its rolled quantity; as a class, a null reference marks an empty
    /// shop slot.
    /// </summary>
    [System.Serializable]
    public class ShopLootAmount
    {
        public ShopLoot shopLoot;
        public int amount;
    }
}
