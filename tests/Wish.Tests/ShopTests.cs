/*
 * Drives the general store through the game's own input. PlayerWorld starts a new world and
 * provides the inventory count and click helpers; OpenShop moves the player to Emmett, presses F
 * and picks the selling answer, and each test then clicks BuyableItem rows and checks coins,
 * tickets, orbs and item counts. The rotating stock is read from SaleManager.merchantItems, so the
 * assertions follow whatever was rolled. TownStoreTests runs time fast enough to cross a night.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// A new character's game started in "Town9" as Play starts it, by Emmett's general store;
    /// the item helpers the decoration, mail and crafting tests share.
    /// </summary>
    public class PlayerWorld : WorldRig
    {
        public PlayerWorld()
        {
            Start(Speed.x0);
            // The screen fades in from the start before the player may act.
            Engine.Run(2f);
        }

        public static int Count(int id)
        {
            // Sums amount over every slot holding that id and skips empty slots, so a stack split
            // across slots counts as one total and a missing item gives 0.
            return Player.Instance.Inventory.Items.Where(slot => slot.item != null && slot.item.ID() == id).Sum(slot => slot.amount);
        }

        public static void Click(GameObject go)
        {
            // The step after the click lets the handlers run before the caller asserts.
            EventSystem.Click(go);
            Engine.Step();
        }
    }

    public class ShopTests : PlayerWorld
    {
        static List<BuyableItem> Rows(Shop shop)
        {
            // Rows come back in hierarchy order, which the tests index by: fixed items first,
            // rotating stock from index 6.
            return shop.GetComponentsInChildren<BuyableItem>().ToList();
        }

        /// <summary>
        /// Talks to Emmett and asks what he is selling.
        /// </summary>
        static Shop OpenShop()
        {
            Transform emmett = GameObject.Find("Emmett").transform;
            // Places the player 0.8 units to Emmett's left, close enough for the F press to reach
            // him.
            Player.Instance.transform.position = emmett.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Step();
            // F is held for one step and released for another, so the press and the release are
            // each seen in their own frame.
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
            Transform box = DialogueController.Instance.transform.Find("DialogueBox");
            Assert.Equal("Welcome to the General Store!", box.Find("Text").GetComponent<TextMeshProUGUI>().text);
            // Only active response buttons are considered; First throws if none offers the selling
            // answer, failing the test at this point.
            Click(Enumerable.Range(0, DialogueScene.ResponseButtons).Select(i => box.Find("Response" + i).gameObject)
                .First(button => button.activeInHierarchy && button.GetComponentInChildren<TextMeshProUGUI>().text.Contains("What are you selling?")));
            Shop shop = UnityEngine.Object.FindObjectOfType<Shop>();
            Assert.True(shop.gameObject.activeInHierarchy);
            return shop;
        }

        [Fact]
        public void OpeningTheShopListsFixedItemsThenTodaysStock()
        {
            Shop shop = OpenShop();

            List<string> rows = Rows(shop).Select(row => row.itemNameTMP.text + " " + row.priceTMP.text).ToList();
            List<ShopLoot> stock = SaleManager.Instance.merchantItems[ShopScene.GeneralStore][0];
            // Six fixed rows plus the two rolled from today's stock make 8.
            Assert.Equal(8, rows.Count);
            Assert.Equal("Bread 50 <sprite=\"gold_icon\" index=0>", rows[0]);
            Assert.Equal("Wish Bottle 5 <sprite=\"ticket_icon\" index=0>", rows[4]);
            Assert.Equal(stock.Select(loot => loot.item.name), Rows(shop).Skip(6).Select(row => row.itemNameTMP.text));
            // A new world's 100 coins, shown on the shop panel.
            Assert.Equal("100", shop.transform.Find("Money/Coins").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void BuyingTakesTheMoneyAndGivesTheItemUntilTheMoneyRunsOut()
        {
            Shop shop = OpenShop();
            GameObject buyBread = Rows(shop)[0].buyButton.gameObject;

            Click(buyBread);
            // Bread costs 50: 100 - 50 = 50 left, and one bread (id 3032) in the bag.
            Assert.Equal(50, GameSave.Instance.CurrentWorld.coins);
            Assert.Equal(1, Count(3032));
            Assert.Equal("50", shop.transform.Find("Money/Coins").GetComponent<TextMeshProUGUI>().text);
            // The cost floats as "-50"; the orbs and tickets it did not cost float nothing.
            Assert.Equal(new[] { "-50" + Item.GOLD_ICON }, Engine.Objects<TMP_Text>().Where(t => t.name == "FloatingText(Clone)").Select(t => t.text));

            Click(buyBread);
            Click(buyBread);
            // The second click spends the last 50; the third finds 0 coins, buys nothing, and the
            // count stays at 2.
            Assert.Equal(0, GameSave.Instance.CurrentWorld.coins);
            Assert.Equal(2, Count(3032));
        }

        [Fact]
        public void ARotatingItemCostsItsOwnCurrencyAndGivesOne()
        {
            Shop shop = OpenShop();
            BuyableItem row = Rows(shop).Skip(6).First();
            ShopLoot loot = SaleManager.Instance.merchantItems[ShopScene.GeneralStore][0][0];
            // Ten tickets let the ticket part of the price be paid; coins stay at a new world's
            // 100.
            GameSave.Instance.CurrentWorld.tickets = 10;

            Click(row.buyButton.gameObject);

            // The row's price comes off the coins and its ticket cost off the tickets, and exactly
            // one item is given.
            Assert.Equal(100 - loot.price, GameSave.Instance.CurrentWorld.coins);
            Assert.Equal(10 - loot.tickets, GameSave.Instance.CurrentWorld.tickets);
            Assert.Equal(1, Count(loot.item.id));
        }

        [Fact]
        public void MerchantStockRollsDistinctItemsEachDay()
        {
            SaleManager sales = SaleManager.Instance;
            HashSet<string> seen = new HashSet<string>();
            for (int day = 0; day < 20; day++)
            {
                // Single fails if the store ever holds more than one stock list.
                List<ShopLoot> stock = sales.merchantItems[ShopScene.GeneralStore].Single();
                Assert.Equal(2, stock.Distinct().Count());
                Assert.All(stock, loot => Assert.Contains(loot, ShopScene.GeneralStore.randomShopItems[0].shopItems));
                // Names are sorted before joining, so the same pair rolled in a different order
                // counts as one combination.
                seen.Add(string.Join(",", stock.Select(loot => loot.item.name).OrderBy(n => n)));
                sales.ResetShops();
            }
            // Over 20 rolls at least two different pairs must appear; a roll that always repeats
            // fails here.
            Assert.True(seen.Count > 1);
        }

        [Fact]
        public void AFlaggedItemIsListedOnlyOnceItsFlagIsSet()
        {
            // Set before the shop opens, so the apple row is in the list, at index 1.
            GameSave.Instance.SetProgressBoolCharacter(ShopScene.OrchardFlag);
            Shop shop = OpenShop();
            BuyableItem apples = Rows(shop)[1];
            Assert.Equal("Apple 3 <sprite=\"orb_icon\" index=0>", apples.itemNameTMP.text + " " + apples.priceTMP.text);

            Click(apples.buyButton.gameObject);
            // With no orbs the purchase is refused and no apples (id 3044) are given.
            Assert.Equal(0, Count(3044));
            GameSave.Instance.CurrentWorld.orbs = 3;
            Click(apples.buyButton.gameObject);
            // Three orbs pay for one purchase, which gives two apples, leaves 0 orbs and does not
            // touch the coins.
            Assert.Equal(2, Count(3044));
            Assert.Equal(0, GameSave.Instance.CurrentWorld.orbs);
            Assert.Equal(100, GameSave.Instance.CurrentWorld.coins);
        }
    }

    /// <summary>
    /// The general store as a new game reaches it: Emmett in Town9.
    /// </summary>
    public class TownStoreTests : WorldRig
    {
        [Fact]
        public void TheStoresRotatingStockIsRolledAgainOvernight()
        {
            Start(Speed.x1000);
            // Skipping the end-of-day screen lets the night pass within the 5 seconds RunUntil
            // allows.
            Play.skipEndOfDayScreen = true;
            List<ShopLoot> first = SaleManager.Instance.merchantItems[ShopScene.GeneralStore].Single();
            Assert.True(Engine.RunUntil(() => DayCycle.Day == 2, 5f));
            List<ShopLoot> second = SaleManager.Instance.merchantItems[ShopScene.GeneralStore].Single();
            // The day change leaves a new list object, not the old one changed in place, still
            // holding two distinct items.
            Assert.NotSame(first, second);
            Assert.Equal(2, second.Distinct().Count());
        }
    }
}
