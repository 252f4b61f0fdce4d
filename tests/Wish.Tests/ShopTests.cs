using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class ShopTests : IDisposable
    {
        readonly GameSave save;

        public ShopTests()
        {
            Engine.Reset();
            UnityEngine.Random.InitState(7);
            save = new GameObject("GameSave").AddComponent<GameSave>();
            save.CurrentSave = new GameSaveData { characterData = new CharacterData(), worldData = new WorldData() };
            Prefabs prefabs = new GameObject("Prefabs").AddComponent<Prefabs>();
            prefabs.bronzeQuality = Engine.Prefab("Bronze");
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        static List<string> Rows(Shop shop)
        {
            return shop.GetComponentsInChildren<BuyableItem>().Select(row => row.itemNameTMP.text + " " + row.priceTMP.text).ToList();
        }

        [Fact]
        public void MerchantStockRollsDistinctItemsEachDay()
        {
            ShopScene.Build();
            SaleManager sales = SaleManager.Instance;
            List<ShopLoot> first = sales.merchantItems[ShopScene.GeneralStore].Single();
            Assert.Equal(2, first.Count);
            Assert.Equal(2, first.Distinct().Count());

            HashSet<string> seen = new HashSet<string>();
            for (int day = 0; day < 20; day++)
            {
                sales.ResetShops();
                List<ShopLoot> stock = sales.merchantItems[ShopScene.GeneralStore].Single();
                Assert.Equal(2, stock.Distinct().Count());
                Assert.All(stock, loot => Assert.Contains(loot, ShopScene.GeneralStore.randomShopItems[0].shopItems));
                seen.Add(string.Join(",", stock.Select(loot => loot.item.name).OrderBy(n => n)));
            }
            Assert.True(seen.Count > 1);
        }

        [Fact]
        public void OpeningTheShopListsFixedItemsThenTodaysStock()
        {
            Shop shop = ShopScene.Build();
            Assert.Empty(Rows(shop));
            shop.gameObject.SetActive(true);
            Engine.Step();

            List<string> rows = Rows(shop);
            List<ShopLoot> stock = SaleManager.Instance.merchantItems[ShopScene.GeneralStore][0];
            Assert.Equal(3, rows.Count);
            Assert.Equal("Bread 50 <sprite=\"gold_icon\" index=0>", rows[0]);
            Assert.Equal(stock.Select(loot => loot.item.name), rows.Skip(1).Select(row => row.Split(' ')[0]));
            Assert.Equal("100", shop.transform.Find("Money/Coins").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AFlaggedItemIsListedOnlyOnceItsFlagIsSet()
        {
            save.SetProgressBoolCharacter(ShopScene.OrchardFlag);
            Shop shop = ShopScene.Build();
            shop.gameObject.SetActive(true);
            Engine.Step();

            Assert.Equal("Apple 3 <sprite=\"orb_icon\" index=0>", Rows(shop)[1]);
        }
    }
}
