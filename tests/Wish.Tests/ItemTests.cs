/*
 * Checks sell and ticket prices of each item kind without loading a scene. The constructor resets
 * the test world and creates a GameSave whose character holds a fresh dictionary of four
 * professions. Learn turns a node on in that dictionary, and later price calls in the same test
 * see it, so each test reads a base price, learns perks and reads again. The static
 * Profession.multiplayerNodes holds nodes other players have; the last test fills it and always
 * clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class ItemTests : System.IDisposable
    {
        /// <summary>
        /// One Profession per type the prices read, made anew for each test instance so learned
        /// nodes never carry over.
        /// </summary>
        readonly Dictionary<ProfessionType, Profession> professions = new Dictionary<ProfessionType, Profession>
        {
            { ProfessionType.Combat, new Profession() },
            { ProfessionType.Farming, new Profession() },
            { ProfessionType.Mining, new Profession() },
            { ProfessionType.Exploration, new Profession() }
        };

        public ItemTests()
        {
            // Reset before building the save so no object from an earlier test remains; Dispose
            // resets again.
            TestWorld.Reset();
            GameSave save = new GameObject("GameSave").AddComponent<GameSave>();
            save.CurrentSave = new GameSaveData
            {
                characterData = new CharacterData { professions = professions },
                worldData = new WorldData()
            };
        }

        public void Dispose()
        {
            TestWorld.Reset();
        }

        void Learn(ProfessionType profession, string node)
        {
            // Turns the node on in the dictionary the save's character data was given, which is
            // why later prices change.
            professions[profession].SetNode(node, true);
        }

        [Fact]
        public void QualityMultiplierPerQuality()
        {
            Assert.Equal(1.0f, Item.QualitySellPriceMultiplier(ItemQuality.Normal));
            Assert.Equal(1.1f, Item.QualitySellPriceMultiplier(ItemQuality.Rare));
            Assert.Equal(1.2f, Item.QualitySellPriceMultiplier(ItemQuality.Epic));
            Assert.Equal(1.3f, Item.QualitySellPriceMultiplier(ItemQuality.Legendary));
        }

        [Fact]
        public void NormalItemPriceGainsTheForagingPerkOnlyWhenForageable()
        {
            // SellPrice takes a stack count: 20 for two of 3001 and 4 for two of 2001.
            Assert.Equal(20, new NormalItem(3001).SellPrice(2));
            Assert.Equal(4, new NormalItem(2001).SellPrice(2));
            // The node raises only 3001: 20 × 1.2 = 24, while 2001 stays at 4; 3001 has a ticket
            // price of 0.
            Learn(ProfessionType.Exploration, "Foraging7c");
            Assert.Equal(24, new NormalItem(3001).SellPrice(2));
            Assert.Equal(4, new NormalItem(2001).SellPrice(2));
            Assert.Equal(0, new NormalItem(3001).TicketSellPrice(2));
        }

        [Fact]
        public void ArmorPriceIgnoresQualityAndGainsTheMiningPerk()
        {
            ArmorItem helmet = new ArmorItem(5000) { Quality = ItemQuality.Legendary };
            // 150 for three means 50 each despite the Legendary quality; Mining4b adds a fifth,
            // giving 180.
            Assert.Equal(150, helmet.SellPrice(3));
            Learn(ProfessionType.Mining, "Mining4b");
            Assert.Equal(180, helmet.SellPrice(3));
        }

        [Fact]
        public void FoodPriceStacksFruitMealLeftoversAndQuality()
        {
            FoodItem apple = new FoodItem(3044) { Quality = ItemQuality.Epic, Leftovers = true };
            // 40 × 2 × 0.5 for leftovers × 1.2 for Epic = 48; Foraging4c adds × 1.75, giving 84.
            Assert.Equal((int)(40 * 2 * 0.5f * 1.2f), apple.SellPrice(2));
            Learn(ProfessionType.Exploration, "Foraging4c");
            Assert.Equal((int)(40 * 2 * 1.75f * 0.5f * 1.2f), apple.SellPrice(2));

            FoodItem bread = new FoodItem(3032);
            // Bread at 30 for one gains a fifth with Farming3b: 36.
            Assert.Equal(30, bread.SellPrice(1));
            Learn(ProfessionType.Farming, "Farming3b");
            Assert.Equal(36, bread.SellPrice(1));
        }

        [Fact]
        public void CropPriceAddsFlatPerksBeforeTheFarmingMultiplier()
        {
            CropItem wheat = new CropItem(11000) { Quality = ItemQuality.Rare };
            // 20 × 1.1 for Rare × 2 = 44 in cash and 10 × 1.1 × 2 = 22 in tickets.
            Assert.Equal((int)(20 * 1.1f * 2), wheat.SellPrice(2));
            Assert.Equal((int)(10 * 1.1f * 2), wheat.TicketSellPrice(2));
            Learn(ProfessionType.Farming, "Farming3c");
            Learn(ProfessionType.Farming, "Farming7c");
            Learn(ProfessionType.Farming, "Farming1c");
            // The three nodes raise the base from 20 to 34 and then multiply by 1.1: (int)(34 ×
            // 1.1 × 2 × 1.1) = 82. The ticket price gets only the multiplier: 24.
            Assert.Equal((int)(34 * 1.1f * 2 * 1.1f), wheat.SellPrice(2));
            Assert.Equal((int)(10 * 1.1f * 2 * 1.1f), wheat.TicketSellPrice(2));
        }

        [Fact]
        public void FishCanAnimalAndPetPrices()
        {
            // 60 × 1.3 for Legendary × 2 = 156.
            Assert.Equal((int)(60 * 1.3f * 2), new FishItem(15005) { Quality = ItemQuality.Legendary }.SellPrice(2));
            WateringCanItem can = new WateringCanItem(3500);
            // The can holds 20 water and sells for 50 for two.
            Assert.Equal(20, can.WaterAmount);
            Assert.Equal(50, can.SellPrice(2));
            Assert.Equal(500, new AnimalItem(13050).SellPrice(1));
            Assert.Equal(300, new PetItem(13100).SellPrice(1));
        }

        [Fact]
        public void AGlobalNodeHeldByAnotherPlayerCountsOnlyWhereTheCallerAsksForIt()
        {
            // Other players' nodes are keyed by the stable hash of the node name.
            Profession.multiplayerNodes[Utilities.GetStableHashCode("Mining4b")] = 1;
            try
            {
                // One helmet at 50 gains a fifth from the other player's Mining4b: 60.
                Assert.Equal(60, new ArmorItem(5000).SellPrice(1));
                // Farming1c is read without the global flag: another player's node does not count.
                Profession.multiplayerNodes[Utilities.GetStableHashCode("Farming1c")] = 1;
                Assert.Equal(20, new CropItem(11000).SellPrice(1));
            }
            finally
            {
                // Cleared in finally so the static table is empty for the next test even when an
                // assert fails.
                Profession.multiplayerNodes.Clear();
            }
        }
    }
}
