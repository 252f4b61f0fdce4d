/*
 * Exercises GameSave and the ZeroFormatter layouts it writes. Each test instance points
 * WISH_DATA_PATH at its own temp folder and resets TestWorld, so Saves starts empty, and Dispose
 * resets again, clears the variable and deletes the folder. The round-trip tests write through one
 * GameSave, call TestWorld.Reset, then build a second GameSave, so every assertion after the reset
 * is met by what that second instance loads from the folder. The serializer tests work on bytes
 * alone and pin the layouts old saves depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Wish;
using Xunit;
using ZeroFormatter;

namespace Wish.Tests
{
    public class SaveTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance, and xUnit builds a new instance for every test, so no two
        /// tests share a save folder and Assert.Single on Saves counts only this test's characters.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));

        public SaveTests()
        {
            // Set before TestWorld.Reset and before any GameSave is built, so the first GameSave
            // of a test already reads and writes under dataPath.
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            TestWorld.Reset();
        }

        public void Dispose()
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            // The delete is recursive, and the Exists check keeps a test that never wrote anything
            // from throwing DirectoryNotFoundException here.
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static GameSave NewGameSave()
        {
            // Each call makes a new scene object carrying a GameSave; after a reset this is how a
            // test gets an instance that has to load from disk.
            return new GameObject("GameSave").AddComponent<GameSave>();
        }

        [Fact]
        public void ACharacterSaveReadsBackAfterTheProgramStateIsDropped()
        {
            GameSave save = NewGameSave();
            CharacterData character = new CharacterData { characterName = "Ana", race = 2 };
            // The three slots cover a plain item, an armor piece with its own stat list and
            // quality, and a food flag, so each kind's extra fields must go through the file.
            character.Items[0] = new InventoryItemData { Item = new NormalItem(2001), Amount = 3 };
            character.Items[1] = new InventoryItemData { Item = new ArmorItem(5000) { Stats = new List<Stat> { new Stat(StatType.Defense, 4) }, Quality = ItemQuality.Rare }, Amount = 1 };
            character.Items[2] = new InventoryItemData { Item = new FoodItem(3044) { Leftovers = true }, Amount = 2 };
            character.pet = new PetItem(13100);
            // The character is added before the progress setters, whose character-level values are
            // read back below as this character's progress.
            save.AddNewCharacter(character);
            save.SetProgressBoolCharacter("Intro");
            save.SetProgressIntCharacter("Combattier1", 2);
            save.SetProgressStringCharacter("pet", "dog");
            save.SetProgressBoolWorld("PlacedHouse", true);
            // The outer key 3 matches the record's sceneID, the inner key is the position tuple
            // (10, 12, 0), and meta carries a nested ZeroFormatter payload that must survive as
            // raw bytes.
            save.CurrentWorld.decorations[3] = new Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>
            {
                { new KeyTuple<ushort, ushort, sbyte>(10, 12, 0), new DecorationPositionData { x = 10, y = 12, id = 9000, sceneID = 3, meta = ZeroFormatterSerializer.Serialize(new FenceData { variation = 3 }) } }
            };
            // Everything asserted after the reset is read back from what this call wrote.
            save.WriteCharacterToFile();

            TestWorld.Reset();
            GameSave reloaded = NewGameSave();
            // One entry is found before any LoadCharacter call, so Saves is filled from the folder
            // when the GameSave is created.
            Assert.Single(reloaded.Saves);
            reloaded.LoadCharacter(0);
            CharacterData read = reloaded.CurrentSave.characterData;
            Assert.Equal("Ana", read.characterName);
            Assert.Equal(2, read.race);
            Assert.Equal(3, read.Items[0].Amount);
            Assert.Equal(2001, read.Items[0].Item.ID());
            ArmorItem armor = Assert.IsAssignableFrom<ArmorItem>(read.Items[1].Item);
            Assert.Equal(ItemQuality.Rare, armor.Quality);
            Assert.Equal(4, armor.Stats[0].value);
            Assert.True(Assert.IsAssignableFrom<FoodItem>(read.Items[2].Item).Leftovers);
            Assert.Equal(13100, read.pet.ID());
            Assert.True(reloaded.GetProgressBoolCharacter("Intro"));
            // Progress names are matched case-sensitively: "intro" is not "Intro".
            Assert.False(reloaded.GetProgressBoolCharacter("intro"));
            Assert.Equal(2, reloaded.GetProgressIntCharacter("Combattier1"));
            Assert.Equal("dog", reloaded.GetProgressStringCharacter("pet"));
            Assert.True(reloaded.GetProgressBoolWorld("PlacedHouse"));
            DecorationPositionData fence = reloaded.CurrentWorld.decorations[3][new KeyTuple<ushort, ushort, sbyte>(10, 12, 0)];
            Assert.Equal(9000, fence.id);
            Assert.Equal(3, ZeroFormatterSerializer.Deserialize<FenceData>(fence.meta).variation);
            // Coins were never set, so the 100 here is what a new world starts with and what the
            // file kept.
            Assert.Equal(100, reloaded.CurrentWorld.coins);
        }

        [Fact]
        public void DeletingACharacterRemovesItsFile()
        {
            GameSave save = NewGameSave();
            save.AddNewCharacter(new CharacterData { characterName = "Bo" });
            save.AddNewCharacter(new CharacterData { characterName = "Cy" });
            save.DeleteCharacter(0);

            TestWorld.Reset();
            GameSave reloaded = NewGameSave();
            Assert.Single(reloaded.Saves);
            Assert.Equal("Cy", reloaded.Saves[0].characterData.characterName);
        }

        [Fact]
        public void WorldFlagsAndMoneyRaiseTheirNetworkEventsOnlyWhenAsked()
        {
            GameSave save = NewGameSave();
            save.AddNewCharacter(new CharacterData { characterName = "Di" });
            List<string> sent = new List<string>();
            // The static hooks are swapped for recorders and set back to null in finally, so a
            // failing call cannot leave them set for later tests.
            GameSave.onSetProgressBoolWorldFromRPC = (name, value) => sent.Add(name);
            GameSave.onAddCoins = (player, coins) => sent.Add("coins" + coins);
            try
            {
                save.SetProgressBoolWorld("Bridge", true);
                save.SetProgressBoolWorld("FromHost", true, false);
                save.AddCoins(0, 50);
                save.AddCoins(0, -20, false);
            }
            finally
            {
                GameSave.onSetProgressBoolWorldFromRPC = null;
                GameSave.onAddCoins = null;
            }
            // Only the calls without a false argument reach the hooks: "Bridge" and +50;
            // "FromHost" and -20 are applied without an event.
            Assert.Equal(new[] { "Bridge", "coins50" }, sent);
            Assert.True(save.GetProgressBoolWorld("FromHost"));
            // 100 starting coins + 50 - 20 = 130, so the call that raised no event still changed
            // the balance.
            Assert.Equal(130, save.CurrentWorld.coins);
        }

        [Fact]
        public void DecorationMetaHasTheGeneratedLayout()
        {
            byte[] bytes = ZeroFormatterSerializer.Serialize(new FenceData { variation = 3 });
            // Pins the exact bytes ZeroFormatter produces for FenceData, so any change to its
            // layout fails this test.
            Assert.Equal("10000000000000000C00000003000000", Convert.ToHexString(bytes));
            Assert.Equal(3, ZeroFormatterSerializer.Deserialize<FenceData>(bytes).variation);
        }

        [Fact]
        public void TheItemUnionRoundTripsEachKindAndRefusesAnUnknownKey()
        {
            Item[] items =
            {
                new NormalItem(2001), new ArmorItem(5000), new FoodItem(3032) { Quality = ItemQuality.Epic },
                new FishItem(15005) { Length = 12 }, new CropItem(11000) { Quality = ItemQuality.Legendary },
                new WateringCanItem { id = 3500, WaterAmount = 7 }, new AnimalItem(13050), new PetItem(13100)
            };
            foreach (Item item in items)
            {
                Item read = ZeroFormatterSerializer.Deserialize<Item>(ZeroFormatterSerializer.Serialize(item));
                // Each type maps to itself when it derives directly from Item, otherwise to its
                // base type; for a kind X built on a kind Y, both X and a read-back Y map to Y, so
                // reading back as the parent kind passes too.
                Assert.Equal(item.GetType().BaseType == typeof(Item) ? item.GetType() : item.GetType().BaseType, read.GetType().BaseType == typeof(Item) ? read.GetType() : read.GetType().BaseType);
                Assert.Equal(item.ID(), read.ID());
            }
            // Serialize<Item> goes through the union for the static type Item, and the fish's
            // Length, a field only that kind has, still comes back as 12.
            Assert.Equal(12, ((FishItem)ZeroFormatterSerializer.Deserialize<Item>(ZeroFormatterSerializer.Serialize<Item>(items[3]))).Length);

            byte[] bytes = ZeroFormatterSerializer.Serialize<Item>(new NormalItem(5));
            // Byte 4 is overwritten with 99, which the deserializer then meets as a union key no
            // kind is registered under; it must throw rather than return an item.
            bytes[4] = 99;
            Exception e = Assert.ThrowsAny<Exception>(() => ZeroFormatterSerializer.Deserialize<Item>(bytes));
            Assert.Contains("Unknown unionKey", e.Message);
        }

        [Fact]
        public void ARecordFromAnOlderSchemaReadsWithDefaultsAndIsWrittenAnew()
        {
            // A house saved before the tier was added has only index 0, the player number.
            byte[] old = ZeroFormatterSerializer.Serialize(new FenceData { variation = 2 });
            // The index-0 field of the FenceData bytes (variation 2) lands in HouseData's
            // playerNumber, and tier, absent from the old bytes, keeps its default 0.
            HouseData house = ZeroFormatterSerializer.Deserialize<HouseData>(old);
            Assert.Equal(2, house.playerNumber);
            Assert.Equal(0, house.tier);

            house.tier = 3;
            byte[] written = ZeroFormatterSerializer.Serialize(house);
            // Serializing again writes HouseData's own layout rather than the old bytes; the Int32
            // at offset 4 of that output must read 1.
            Assert.Equal(1, BitConverter.ToInt32(written, 4));
            HouseData read = ZeroFormatterSerializer.Deserialize<HouseData>(written);
            Assert.Equal(2, read.playerNumber);
            Assert.Equal(3, read.tier);
        }
    }
}
