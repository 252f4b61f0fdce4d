using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wish;
using UnityEngine.EventSystems;
using Xunit;
using ZeroFormatter;

namespace Wish.Tests
{
    public class FarmingTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-farm-" + Guid.NewGuid().ToString("N"));

        public FarmingTests()
        {
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            TestWorld.Reset();
        }

        public void Dispose()
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        /// <summary>
        /// The save store (the boot object's), the Player scene, then the farm loaded on top and
        /// initialised as a scene change does. DayCycle is not in the Player scene yet, so it is
        /// added here.
        /// </summary>
        static Player StartFarm(bool newCharacter = true)
        {
            Settings.LoadSettings();
            global::Wish.Scenes.Register();
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameSave").AddComponent<GameSave>());
            SceneManager.LoadScene(PlayerScene.Name);
            using (Engine.Build())
            {
                Field(new GameObject("DayCycle").AddComponent<DayCycle>(), "_timeTMP", new GameObject("Time").AddComponent<TMPro.TextMeshProUGUI>());
            }
            GameSave save = GameSave.Instance;
            if (newCharacter)
            {
                CharacterData character = new CharacterData { characterName = "Ana" };
                foreach (ProfessionType type in Enum.GetValues(typeof(ProfessionType)))
                {
                    character.Professions[type] = new Profession();
                }
                save.AddNewCharacter(character);
            }
            else
            {
                save.LoadCharacter(0);
            }
            save.CurrentWorld.time = new DateTime(1, 1, 1, 6, 0, 0);
            SceneManager.LoadScene(FarmScene.Name, LoadSceneMode.Additive);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(FarmScene.Name));
            GameManager.onGameManagerInitialized += () => { SingletonBehaviour<GameSave>.Instance.LoadDecorations(); };
            Scene farm = SceneManager.GetSceneByName(FarmScene.Name);
            foreach (IInitializeOnSceneLoad script in Utilities.Find<IInitializeOnSceneLoad>().Where(s => ((Component)s).gameObject.scene == farm).OrderBy(s => s.Order))
            {
                script.Initialize();
            }
            save.LoadFarmingInfo();
            // A single-player game counts as hosting, as the menu's single-player choice sets it.
            GameManager.Host = true;
            Engine.Step();
            return Player.Instance;
        }

        static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        static bool Notified(string text) => NotificationStack.Instance.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == text);

        static CropSaveData CropData(Vector2Int tile)
        {
            byte[] meta = GameSave.Instance.CurrentWorld.decorations[Farm][new KeyTuple<ushort, ushort, sbyte>((ushort)(tile.x * 6), (ushort)(tile.y * 6), 0)].meta;
            return ZeroFormatterSerializer.Deserialize<CropSaveData>(meta);
        }

        /// <summary>
        /// The night: the clock moves to the next morning, then the world's overnight pass runs.
        /// </summary>
        static void Overnight()
        {
            WorldData world = GameSave.Instance.CurrentWorld;
            world.time = world.time.AddDays(1);
            GameManager.Instance.UpdateWaterOvernight();
            GameManager.Instance.UpdateDecorationsOvernight();
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Points the mouse at the centre of a tile.
        /// </summary>
        static void Aim(Vector2Int tile)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(tile.x + 0.5f, (tile.y + 0.5f) * Constants.SQRT_TWO, 0f));
            Engine.Step();
        }

        static void Press(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Walks the player (W/A/S/D) toward a point until the condition holds.
        /// </summary>
        static void Approach(Func<Vector3> point, Func<bool> arrived, int frames = 300)
        {
            KeyCode[] keys = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D };
            for (int frame = 0; frame < frames && !arrived(); frame++)
            {
                Vector2 way = point() - Player.Instance.transform.position;
                bool[] want = { way.y > 0.1f, way.x < -0.1f, way.y < -0.1f, way.x > 0.1f };
                for (int k = 0; k < keys.Length; k++)
                {
                    if (want[k]) Input.Press(keys[k]); else Input.Release(keys[k]);
                }
                Engine.Step();
            }
            foreach (KeyCode key in keys)
            {
                Input.Release(key);
            }
            Engine.Step();
        }

        static Pickup LyingPickup => Engine.Objects<Pickup>().FirstOrDefault(p => p && p.gameObject.activeInHierarchy);

        /// <summary>
        /// Walks the player onto each pickup lying about until none is left.
        /// </summary>
        static void Collect()
        {
            Engine.Run(0.5f);
            Approach(() => LyingPickup.transform.position, () => !LyingPickup, 1200);
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Walks up to the chest, opens it with F, shift-clicks the stack of the item from the bag
        /// into the chest and walks away, which closes it.
        /// </summary>
        static void PutInto(Chest chest, params int[] ids)
        {
            Approach(() => chest.transform.position + new Vector3(0.5f, 0.35f, 0f), () => Player.Instance.Interactions.Interactables.Count > 0);
            GameObject ui = chest.transform.Find("UI").gameObject;
            Press(KeyCode.F);
            Assert.True(ui.activeInHierarchy);
            Input.Press(KeyCode.LeftShift);
            Engine.Step();
            foreach (int id in ids)
            {
                ItemIcon icon = ui.transform.Find("Bag").GetComponentsInChildren<ItemIcon>().First(i => i.item.ID() == id);
                Input.Press(KeyCode.Mouse0);
                EventSystem.Click(icon.gameObject, PointerEventData.InputButton.Left);
                Input.Release(KeyCode.Mouse0);
                Engine.Step();
            }
            Input.Release(KeyCode.LeftShift);
            Walk(KeyCode.A, 1f);
            Assert.False(ui.activeInHierarchy);
        }

        static void Walk(KeyCode key, float seconds)
        {
            Input.Press(key);
            Engine.Run(seconds);
            Input.Release(key);
            Engine.Step();
        }

        static Player Farmer(params (int id, int amount)[] items)
        {
            Player player = StartFarm();
            player.transform.position = new Vector3(4f, 4f, 0f);
            for (int i = 0; i < items.Length; i++)
            {
                player.Inventory.AddItem(items[i].id, items[i].amount, i, false);
            }
            Engine.Step();
            return player;
        }

        static float Exp(ProfessionType profession) => GameSave.Instance.CurrentSave.characterData.Professions[profession].experience;

        static short Farm => ScenePortalManager.ActiveSceneIndex;

        static Crop Plant(Vector2Int tile)
        {
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            GameManager.Instance.SetDecorationSubTile(new Vector3Int(tile.x * 6, tile.y * 6, 0), 12000, new byte[0]);
            Assert.True(GameManager.Instance.TryGetObject(new Vector3Int(tile.x, tile.y, 0), out Crop crop));
            return crop;
        }

        static int Stage(Vector2Int tile) => CropData(tile).stage;

        [Fact]
        public void TheQuestsSproutIsWateredForItsQuestOnceTheQuestIsHeld()
        {
            Player player = Farmer((3500, 1));
            player.QuestList.StartQuest("WaterTheSproutQuest");
            player.transform.position = new Vector3(FarmScene.SproutTile.x - 0.5f, FarmScene.SproutTile.y + 1f, 0f);
            Engine.Step();
            Aim(FarmScene.SproutTile);
            Press(KeyCode.Mouse0);

            Assert.Equal(1f, player.QuestList.GetQuest("WaterTheSproutQuest").GetProgress("watered"));
            Assert.False(GameObject.Find("WiltedSprout").transform.Find("Graphics").gameObject.activeSelf);
        }

        [Fact]
        public void AWateredCropGrowsAStageEachWateredDay()
        {
            StartFarm();
            Vector2Int tile = new Vector2Int(3, 4);
            Plant(tile);
            for (int day = 0; day < 3; day++)
            {
                Assert.True(TileManager.Instance.Water(tile, Farm));
                Engine.Run(0.5f);
                Assert.Equal(day, Stage(tile));
                Overnight();
                Assert.False(TileManager.Instance.IsWatered(tile));
            }
        }

        [Fact]
        public void ThePlayerHoesPlantsAndWatersATile()
        {
            Player player = Farmer((3200, 1), (12000, 5), (3500, 1));
            Vector2Int tile = new Vector2Int(3, 4);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.True(TileManager.Instance.IsHoed(tile));

            Press(KeyCode.Alpha2);
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject(new Vector3Int(tile.x, tile.y, 0), out Crop crop));
            Assert.True(player.Inventory.HasEnough(12000, 4));
            Assert.False(player.Inventory.HasEnough(12000, 5));

            Press(KeyCode.Alpha3);
            Press(KeyCode.Mouse0);
            Assert.True(TileManager.Instance.IsWatered(tile));
            Assert.Equal(1f, Exp(ProfessionType.Farming));
            Overnight();
            Press(KeyCode.Mouse0);
            Assert.Equal(1, Stage(tile));
        }

        [Fact]
        public void TheScytheHarvestsARipeCropAndMissesAnUnripeOne()
        {
            Player player = Farmer((3000, 1));
            Vector2Int tile = new Vector2Int(4, 3);
            Crop crop = Plant(tile);
            TileManager.Instance.Water(tile, Farm);
            Overnight();
            TileManager.Instance.Water(tile, Farm);
            Engine.Run(1f);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.True(crop);
            Assert.Equal(0f, Exp(ProfessionType.Farming));

            Overnight();
            Engine.Run(3f);
            Assert.Equal(2, Stage(tile));
            Press(KeyCode.Mouse0);
            Assert.False(crop);
            Assert.True(TileManager.Instance.IsFarmOrHoed(tile));
            Collect();
            Assert.True(player.Inventory.HasEnough(11000, 2));
            Assert.Equal(5f, Exp(ProfessionType.Farming));
        }

        [Fact]
        public void ASeedOfAnotherFarmTypeIsRefused()
        {
            Player player = Farmer((12100, 3));
            Vector2Int tile = new Vector2Int(3, 4);
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.False(GameManager.Instance.TryGetObject(new Vector3Int(tile.x, tile.y, 0), out Crop _));
            Assert.True(player.Inventory.HasEnough(12100, 3));
            Assert.True(Notified("This can't be planted here"));
        }

        [Fact]
        public void TheCanRefillsAtTheWellOrThePondAndAnEmptyCanDoesNotWater()
        {
            Player player = Farmer((3500, 1));
            WateringCanItem can = (WateringCanItem)player.CurrentItem;
            can.WaterAmount = 0;
            player.transform.position = new Vector3(18f, 4f, 0f);
            Vector2Int tile = new Vector2Int(17, 4);
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.False(TileManager.Instance.IsWatered(tile));

            Aim(new Vector2Int(FarmScene.PondStart, 4));
            Press(KeyCode.Mouse0);
            Assert.Equal(20, can.WaterAmount);

            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.True(TileManager.Instance.IsWatered(tile));
            Assert.Equal(19, can.WaterAmount);

            can.WaterAmount = 0;
            Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find("Well").transform.position);
            Engine.Step();
            Press(KeyCode.Mouse0);
            Assert.Equal(20, can.WaterAmount);
        }

        [Fact]
        public void FertilizerGoesOnAYoungCropOnce()
        {
            Player player = Farmer((4501, 2));
            Vector2Int tile = new Vector2Int(3, 4);
            Plant(tile);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.Equal(FertilizerType.Earth1, CropData(tile).fertilizerType);
            Assert.False(player.Inventory.HasEnough(4501, 2));
            Press(KeyCode.Mouse0);
            Assert.True(player.Inventory.HasEnough(4501, 1));
        }

        [Fact]
        public void TheHouseUpgradeKitUpgradesTheHouse()
        {
            Player player = Farmer((10101, 1));
            GameManager.Instance.SetDecorationSubTile(new Vector3Int(30, 36, 0), 10992, null);
            GameManager.Instance.SetDecorationSubTile(new Vector3Int(10, 140, 0), 10110, FarmScene.Tier1HouseIndex, null, true, false, false, false, false);
            Aim(new Vector2Int(5, 6));
            Press(KeyCode.Mouse0);
            Assert.False(player.Inventory.HasEnough(10101, 1));
            Assert.Equal(10110, GameSave.Instance.CurrentWorld.decorations[FarmScene.Tier2HouseIndex][new KeyTuple<ushort, ushort, sbyte>(292, 8, 0)].id);
            byte[] house = GameSave.Instance.CurrentWorld.decorations[Farm][new KeyTuple<ushort, ushort, sbyte>(30, 36, 0)].meta;
            Assert.Equal(2, ZeroFormatterSerializer.Deserialize<HouseData>(house).tier);
        }

        [Fact]
        public void ThePickaxeBreaksARockForOreAndMiningExp()
        {
            Player player = Farmer((3101, 1));
            GameManager.Instance.SetDecorationSubTile(new Vector3Int(30, 24, 0), 14000, null);
            Aim(new Vector2Int(5, 4));
            for (int i = 0; i < 4 && GameManager.Instance.TryGetObjectSubTile(new Vector3Int(30, 24, 0), out Rock _); i++)
            {
                Press(KeyCode.Mouse0);
            }
            Assert.False(GameManager.Instance.TryGetObjectSubTile(new Vector3Int(30, 24, 0), out Rock _));
            Collect();
            Assert.True(player.Inventory.HasEnough(1100, 1));
            Assert.Equal(3f, Exp(ProfessionType.Mining));
        }

        [Fact]
        public void PlacedFurnitureStandsAndThePickaxePicksItUp()
        {
            Player player = Farmer((10112, 1), (10991, 1), (10003, 1), (17000, 1), (3101, 1));
            Aim(new Vector2Int(3, 4));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha2);
            Aim(new Vector2Int(5, 4));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha3);
            Aim(new Vector2Int(4, 2));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha4);
            Aim(new Vector2Int(4, 5));
            Press(KeyCode.Mouse0);

            GameManager gm = GameManager.Instance;
            Assert.True(gm.TryGetObject(new Vector3Int(3, 4, 0), out Fence fence));
            Assert.True(gm.TryGetObject(new Vector3Int(5, 4, 0), out Fence wall));
            Assert.Equal(10991, wall.id);
            Assert.True(gm.TryGetObject(new Vector3Int(4, 2, 0), out Table _));
            Assert.Equal(TileInfo.Wood, TileManager.Instance.GetTileInfo(new Vector2Int(4, 5)));
            Assert.True(player.Inventory.Empty() == false && !player.Inventory.HasEnough(10112, 1));

            Press(KeyCode.Alpha5);
            Aim(new Vector2Int(3, 4));
            Press(KeyCode.Mouse0);
            Assert.False(gm.TryGetObject(new Vector3Int(3, 4, 0), out Fence _));
            Collect();
            Assert.True(player.Inventory.HasEnough(10112, 1));
        }

        [Fact]
        public void ADryDayFreezesGrowth()
        {
            StartFarm();
            Vector2Int tile = new Vector2Int(5, 5);
            Plant(tile);
            TileManager.Instance.Water(tile, Farm);
            Overnight();
            Overnight();
            TileManager.Instance.Water(tile, Farm);
            Engine.Run(0.5f);
            Assert.Equal(0, Stage(tile));
            Overnight();
            TileManager.Instance.Water(tile, Farm);
            Engine.Run(0.5f);
            Assert.Equal(1, Stage(tile));
        }

        [Fact]
        public void AChestKeepsItsItemsThroughSaveAndLoad()
        {
            Player player = Farmer((10110, 1), (11000, 7));
            Aim(new Vector2Int(5, 4));
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject(new Vector3Int(5, 4, 0), out Chest chest));

            PutInto(chest, 11000);
            Assert.False(player.Inventory.HasEnough(11000, 1));
            GameSave.Instance.SaveGame();

            TestWorld.Reset();
            StartFarm(newCharacter: false);
            Assert.True(GameManager.Instance.TryGetObject(new Vector3Int(5, 4, 0), out Chest loaded));
            Assert.True(loaded.transform.Find("UI/Stash").GetComponent<Inventory>().HasEnough(11000, 7));
            Assert.False(loaded.Breakable);
        }

        [Fact]
        public void TheShippingCrateSellsItsItemsOvernight()
        {
            Player player = Farmer((10990, 1), (11000, 3), (2001, 10));
            Aim(new Vector2Int(5, 4));
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject(new Vector3Int(5, 4, 0), out FarmSellingCrate crate));
            PutInto(crate, 11000, 2001);
            int coins = GameSave.Instance.CurrentWorld.coins;

            Overnight();

            Assert.Equal(coins + 3 * 20 + 10 * 2, GameSave.Instance.CurrentWorld.coins);
            Assert.True(crate.transform.Find("UI/Stash").GetComponent<Inventory>().Empty());
            Assert.False(player.Inventory.HasEnough(11000, 1));
        }

        [Fact]
        public void DecorationsStandOnFreeGroundOnly()
        {
            StartFarm();
            GameManager gm = GameManager.Instance;
            Assert.NotNull(gm.SetDecorationSubTile(new Vector3Int(0, 0, 0), 10112, null));
            Assert.NotNull(gm.SetDecorationSubTile(new Vector3Int(6, 0, 0), 10991, null));
            Assert.NotNull(gm.SetDecorationSubTile(new Vector3Int(0, 12, 0), 10003, null));
            Assert.Null(gm.SetDecorationSubTile(new Vector3Int(3, 0, 0), 10110, null));
            Assert.Equal(3, GameSave.Instance.CurrentWorld.decorations[Farm].Count);

            Vector3Int pond = new Vector3Int(FarmScene.PondStart * 6, 0, 0);
            bool canBePlaced = true;
            gm.InvalidDecorationPlacement(ref pond, gm.objects[new Vector3Int(0, 0, 0)], false, false, ref canBePlaced);
            Assert.False(canBePlaced);
            Assert.True(gm.HasWater(new Vector2Int(FarmScene.PondStart, 0)));
        }
    }
}
