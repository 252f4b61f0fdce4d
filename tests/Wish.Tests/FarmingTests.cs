/*
 * Plays the farm's jobs through simulated keyboard and mouse input on a new character's game:
 * hoeing, planting, watering, fertilising, harvesting, placing and picking up decorations, and
 * using chests, the shipping crate and the house. StartFarm and Farmer put the player on the farm
 * with items in the bag. Aim, Press, Approach and Walk move the cursor, tap keys and walk the
 * player frame by frame, and Overnight pushes the clock through the day's end. Assertions read
 * state straight from the save's decorations and coins, from TileManager and from GameManager's
 * placed objects.
 */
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
    /// <summary>
    /// The farm's jobs on the game's own farm ("2playerfarm"), started as Play starts a new
    /// character's game there.
    /// </summary>
    public class FarmingTests : WorldRig
    {
        /// <summary>
        /// A new character's game on the farm, at the morning's start.
        /// </summary>
        static Player StartFarm()
        {
            // Speed.x1 keeps the clock at its normal rate while a test acts; only Overnight raises
            // it.
            Start(Speed.x1, FarmScene.Name);
            // The screen fades in before the player moves.
            Assert.True(Engine.RunUntil(() => !Player.Instance.Paused, 5f));
            return Player.Instance;
        }

        /// <summary>
        /// A tile of the farm's frame, in the world's tiles.
        /// </summary>
        static Vector2Int Tile(int x, int y) => WorldScenes.OriginTile(FarmScene.Name) + new Vector2Int(x, y);

        static void Field(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// True only when some notification label's text equals the given string exactly.
        /// </summary>
        static bool Notified(string text) => NotificationStack.Instance.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == text);

        static CropSaveData CropData(Vector2Int tile)
        {
            // Crops are stored in the save's decorations for the farm scene, keyed by sub-tile
            // coordinates with six sub-tiles per tile on each axis and layer 0, so tile (4, 1) is
            // looked up as (24, 6, 0). The crop's state is that entry's meta bytes, read back as
            // CropSaveData with ZeroFormatter.
            byte[] meta = GameSave.Instance.CurrentWorld.decorations[Farm][new KeyTuple<ushort, ushort, sbyte>((ushort)(tile.x * 6), (ushort)(tile.y * 6), 0)].meta;
            return ZeroFormatterSerializer.Deserialize<CropSaveData>(meta);
        }

        /// <summary>
        /// The night passes as the clock runs out: the player passes out at the day's end and the
        /// next morning starts after the world's overnight pass.
        /// </summary>
        static void Overnight()
        {
            // The day is read first so the wait below can require it to have gone up by exactly
            // one.
            int day = DayCycle.Day;
            // At x1000 the rest of the day passes within the 10 s wait.
            Play.DayCycleSpeed = Speed.x1000;
            Assert.True(Engine.RunUntil(() => Player.Instance.Sleeping, 10f));
            Engine.Run(1f);
            // Once the player is asleep, Space is held for a single frame; the wait after it also
            // requires no scene transition to be under way.
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Assert.True(Engine.RunUntil(() => DayCycle.Day == day + 1 && !GameManager.SceneTransitioning, 10f));
            Play.DayCycleSpeed = Speed.x1;
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Points the mouse at the centre of a tile.
        /// </summary>
        static void Aim(Vector2Int tile)
        {
            // Tile rows are √2 world units high, so only the y of the tile's centre is scaled by
            // SQRT_TWO; for example, tile (3, 1) aims at world (3.5, about 2.12). The Step lets
            // the game read the new cursor before any click.
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(tile.x + 0.5f, (tile.y + 0.5f) * Constants.SQRT_TWO, 0f));
            Engine.Step();
        }

        static void Press(KeyCode key)
        {
            // The key is held for exactly one frame, then half a second runs so whatever the press
            // starts can finish before the next check.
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
            // The keys line up by index with the wanted directions: W is up, A is left, S is down
            // and D is right.
            KeyCode[] keys = { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D };
            // arrived is tested before point is read on each frame, so point is never called once
            // the target is reached. The loop also stops after the given number of frames, even if
            // the player never arrived.
            for (int frame = 0; frame < frames && !arrived(); frame++)
            {
                Vector2 way = point() - Player.Instance.transform.position;
                // A 0.1 dead zone on each axis releases a key once the player is that close on
                // that axis, so the player does not step back and forth across the point; for a
                // way of (-0.5, 0.05), only A is held.
                bool[] want = { way.y > 0.1f, way.x < -0.1f, way.y < -0.1f, way.x > 0.1f };
                for (int k = 0; k < keys.Length; k++)
                {
                    if (want[k]) Input.Press(keys[k]); else Input.Release(keys[k]);
                }
                Engine.Step();
            }
            // All four keys are released and one more frame runs, so no movement carries into the
            // next step.
            foreach (KeyCode key in keys)
            {
                Input.Release(key);
            }
            Engine.Step();
        }

        /// <summary>
        /// Destroyed pickups compare false in Unity, so they are skipped, as are inactive ones; the
        /// result is null when no pickup is left.
        /// </summary>
        static Pickup LyingPickup => Engine.Objects<Pickup>().FirstOrDefault(p => p && p.gameObject.activeInHierarchy);

        /// <summary>
        /// Walks the player onto each pickup lying about until none is left.
        /// </summary>
        static void Collect()
        {
            Engine.Run(0.5f);
            // Because arrived is checked first, point is only read while a pickup exists, and the
            // target moves on to the next pickup as each is taken. The 1200 frames bound the whole
            // sweep.
            Approach(() => LyingPickup.transform.position, () => !LyingPickup, 1200);
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Walks up to the chest, opens it with F, shift-clicks the stack of the item from the bag
        /// into the chest and walks away, which closes it.
        /// </summary>
        static void PutInto(Chest chest, params int[] ids)
        {
            // The player walks to a point just right of and above the chest until the chest counts
            // as an interactable, so that F opens this chest's UI.
            Approach(() => chest.transform.position + new Vector3(0.5f, 0.35f, 0f), () => Player.Instance.Interactions.Interactables.Count > 0);
            GameObject ui = chest.transform.Find("UI").gameObject;
            Press(KeyCode.F);
            Assert.True(ui.activeInHierarchy);
            // Shift is held through every click so each one is a shift-click that moves the whole
            // stack. First throws if the bag holds no icon with that id.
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
            // Walking left for a second takes the player out of reach, and the assertion checks
            // that this closes the UI.
            Walk(KeyCode.A, 1f);
            Assert.False(ui.activeInHierarchy);
        }

        /// <summary>
        /// Walks up to the chest, opens it and shift-clicks the item's stack from the chest back
        /// into the bag.
        /// </summary>
        static void TakeFrom(Chest chest, int id)
        {
            Approach(() => chest.transform.position + new Vector3(0.5f, 0.35f, 0f), () => Player.Instance.Interactions.Interactables.Count > 0);
            GameObject ui = chest.transform.Find("UI").gameObject;
            Press(KeyCode.F);
            Input.Press(KeyCode.LeftShift);
            ItemIcon icon = ui.transform.Find("Stash").GetComponentsInChildren<ItemIcon>().First(i => i.item.ID() == id);
            Input.Press(KeyCode.Mouse0);
            EventSystem.Click(icon.gameObject, PointerEventData.InputButton.Left);
            Input.Release(KeyCode.Mouse0);
            Input.Release(KeyCode.LeftShift);
            Walk(KeyCode.A, 1f);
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
            player.transform.position = In(FarmScene.Name, new Vector3(4f, 4f, 0f));
            // Slot 0 holds the house the farm hands out; the items go in the slots after it.
            for (int i = 0; i < items.Length; i++)
            {
                // Item i goes in slot i + 1, and AlphaN selects slot N − 1, so Alpha2 selects the
                // first given item and Alpha3 the second.
                player.Inventory.AddItem(items[i].id, items[i].amount, i + 1, false);
            }
            // The first given item is left in hand, which lets one-item tests use it without
            // pressing a number key.
            Press(KeyCode.Alpha2);
            return player;
        }

        static float Exp(ProfessionType profession) => GameSave.Instance.CurrentSave.characterData.Professions[profession].experience;

        /// <summary>
        /// The active scene's index is the farm's key in the save's decorations and the scene
        /// argument to Hoe and Water, so it is right only while the farm is the active scene.
        /// </summary>
        static short Farm => ScenePortalManager.ActiveSceneIndex;

        static Crop Plant(Vector2Int tile)
        {
            // The tile is made farmland and hoed before the seed is set at its sub-tile origin
            // (tile × 6) with empty meta; the assertion checks that id 12000 became a Crop there.
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            GameManager.Instance.SetDecorationSubTile(new Vector3Int(tile.x * 6, tile.y * 6, 0), 12000, new byte[0]);
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)tile, out Crop crop));
            return crop;
        }

        static int Stage(Vector2Int tile) => CropData(tile).stage;

        [Fact]
        public void TheQuestsSproutIsWateredForItsQuestOnceTheQuestIsHeld()
        {
            Player player = Farmer((3500, 1));
            // The quest is started before the watering so that the click counts toward its watered
            // progress.
            player.QuestList.StartQuest("WaterTheSproutQuest");
            player.transform.position = In(FarmScene.Name, new Vector3(FarmScene.SproutTile.x - 0.5f, FarmScene.SproutTile.y + 1f, 0f));
            Engine.Step();
            Aim(Tile(FarmScene.SproutTile.x, FarmScene.SproutTile.y));
            Press(KeyCode.Mouse0);

            Assert.Equal(1f, player.QuestList.GetQuest("WaterTheSproutQuest").GetProgress("watered"));
            Assert.False(GameObject.Find("WiltedSprout").transform.Find("Graphics").gameObject.activeSelf);
        }

        [Fact]
        public void ThePlayerHoesTwoTilesPlantsWatersAndHarvestsTheRipeWheat()
        {
            Player player = Farmer((3200, 1), (12000, 5), (3500, 1), (3000, 1));
            // Tiles a row and a half below the player's feet, in reach (tile rows are √2 high).
            Vector2Int[] tiles = { Tile(3, 1), Tile(4, 1) };
            // Keys 1 to 3 press Alpha2 to Alpha4, selecting 3200, 12000 and 3500 in turn, and each
            // is used on both tiles before the next.
            foreach (int key in new[] { 1, 2, 3 })
            {
                Press(KeyCode.Alpha1 + key);
                foreach (Vector2Int tile in tiles)
                {
                    Aim(tile);
                    Press(KeyCode.Mouse0);
                }
            }
            Assert.All(tiles, tile => Assert.True(TileManager.Instance.IsWatered(tile)));
            // Two of the five seeds went into the ground, so exactly three remain: enough for 3
            // but not for 4.
            Assert.True(player.Inventory.HasEnough(12000, 3));
            Assert.False(player.Inventory.HasEnough(12000, 4));
            Assert.Equal(2f, Exp(ProfessionType.Farming));

            // The next day's watering brings the first stage.
            Overnight();
            Assert.Equal(0, Stage(tiles[1]));
            Press(KeyCode.Alpha4);
            Press(KeyCode.Mouse0);
            Assert.Equal(1, Stage(tiles[1]));
            // Unripe wheat stands through the scythe's swing, which sweeps in front of the player.
            player.transform.position = In(FarmScene.Name, new Vector3(4.5f, 0.5f, 0f));
            Aim(tiles[1]);
            // Alpha5 selects slot 4, which holds item 3000.
            Press(KeyCode.Alpha5);
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)Tile(4, 1), out Crop _));

            // After another night and 3 s, the crop must be at stage 2 without a watering that
            // day, and the same swing now harvests it.
            Overnight();
            Engine.Run(3f);
            Assert.Equal(2, Stage(tiles[1]));
            player.transform.position = In(FarmScene.Name, new Vector3(4.5f, 0.5f, 0f));
            Aim(tiles[1]);
            Press(KeyCode.Mouse0);
            Assert.False(GameManager.Instance.TryGetObject((Vector3Int)Tile(4, 1), out Crop _));
            // Harvesting removes the crop but keeps the tile farmed or hoed; the drops must be
            // walked over before they reach the bag.
            Assert.True(TileManager.Instance.IsFarmOrHoed(tiles[1]));
            Collect();
            Assert.True(player.Inventory.HasEnough(11000, 2));
            Assert.Equal(8f, Exp(ProfessionType.Farming));
        }

        [Fact]
        public void ASeedOfAnotherFarmTypeIsRefused()
        {
            // The stack of 12100 must stay at 3 and a notification must explain the refusal.
            Player player = Farmer((12100, 3));
            Vector2Int tile = Tile(3, 4);
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.False(GameManager.Instance.TryGetObject((Vector3Int)tile, out Crop _));
            Assert.True(player.Inventory.HasEnough(12100, 3));
            Assert.True(Notified("This can't be planted here"));
        }

        [Fact]
        public void TheCanRefillsAtTheWellOrThePondAndAnEmptyCanDoesNotWater()
        {
            Player player = Farmer((3500, 1));
            WateringCanItem can = (WateringCanItem)player.CurrentItem;
            // The can starts empty so the first click shows that an empty can leaves the hoed tile
            // dry.
            can.WaterAmount = 0;
            player.transform.position = In(FarmScene.Name, new Vector3(FarmScene.PondStart, 4f, 0f));
            Vector2Int tile = Tile(FarmScene.PondStart - 1, 3);
            TileManager.Instance.Farm(tile);
            TileManager.Instance.Hoe(tile, Farm);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.False(TileManager.Instance.IsWatered(tile));

            // Clicking the pond's first tile refills the can to 20, and the watering after it
            // takes one.
            Aim(Tile(FarmScene.PondStart, 3));
            Press(KeyCode.Mouse0);
            Assert.Equal(20, can.WaterAmount);

            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.True(TileManager.Instance.IsWatered(tile));
            Assert.Equal(19, can.WaterAmount);

            can.WaterAmount = 0;
            // The well is aimed at by its own world position, not through Aim's tile centre and √2
            // scaling.
            Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find("Well").transform.position);
            Engine.Step();
            Press(KeyCode.Mouse0);
            Assert.Equal(20, can.WaterAmount);
        }

        [Fact]
        public void FertilizerGoesOnAYoungCropOnce()
        {
            // With two units in the bag, the first click puts Earth1 on the crop and uses one; the
            // second click on the same crop uses none.
            Player player = Farmer((4501, 2));
            Vector2Int tile = Tile(3, 4);
            Plant(tile);
            Aim(tile);
            Press(KeyCode.Mouse0);
            Assert.Equal(FertilizerType.Earth1, CropData(tile).fertilizerType);
            Assert.False(player.Inventory.HasEnough(4501, 2));
            Press(KeyCode.Mouse0);
            Assert.True(player.Inventory.HasEnough(4501, 1));
        }

        [Fact]
        public void PlacedFurnitureStandsAndThePickaxePicksItUp()
        {
            // Five items fill slots 1 to 5. Farmer leaves the first in hand, and Alpha3 to Alpha6
            // select the rest in order; the last one, 3100, is used to pick the pieces up.
            Player player = Farmer((10112, 1), (10991, 1), (10003, 1), (17000, 1), (3100, 1));
            Aim(Tile(3, 4));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha3);
            Aim(Tile(5, 4));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha4);
            Aim(Tile(4, 2));
            Press(KeyCode.Mouse0);
            Press(KeyCode.Alpha5);
            Aim(Tile(4, 3));
            Press(KeyCode.Mouse0);

            GameManager gm = GameManager.Instance;
            Assert.True(gm.TryGetObject((Vector3Int)Tile(3, 4), out Fence fence));
            Assert.True(gm.TryGetObject((Vector3Int)Tile(5, 4), out Fence wall));
            Assert.Equal(10991, wall.id);
            Assert.True(gm.TryGetObject((Vector3Int)Tile(4, 2), out Table _));
            // Item 17000 is checked through TileManager's tile info as Wood, not as a GameManager
            // object.
            Assert.Equal(TileInfo.Wood, TileManager.Instance.GetTileInfo(Tile(4, 3)));
            Assert.False(player.Inventory.HasEnough(10112, 1));

            Press(KeyCode.Alpha6);
            Aim(Tile(3, 4));
            Press(KeyCode.Mouse0);
            Assert.False(gm.TryGetObject((Vector3Int)Tile(3, 4), out Fence _));
            Aim(Tile(4, 3));
            Press(KeyCode.Mouse0);
            Assert.Equal(TileInfo.Blank, TileManager.Instance.GetTileInfo(Tile(4, 3)));
            Collect();
            Assert.True(player.Inventory.HasEnough(10112, 1));
            Assert.True(player.Inventory.HasEnough(17000, 1));
        }

        [Fact]
        public void ADryDayFreezesGrowth()
        {
            StartFarm();
            // The crop is watered on the day it is planted, left dry the next day and watered on
            // the two days after. Where the wheat test reaches stage 1 with its first next-day
            // watering, here that watering follows the dry day and leaves stage 0; stage 1 comes a
            // day later.
            Vector2Int tile = Tile(5, 5);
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
        public void AChestKeepsItsItemsOverNightAndGivesThemBack()
        {
            // The chest takes Farmer's first slot, and PutInto moves the whole 3032 stack into it.
            Player player = Farmer((10110, 1), (3032, 1));
            Aim(Tile(5, 4));
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)Tile(5, 4), out Chest chest));
            PutInto(chest, 3032);
            Assert.False(player.Inventory.HasEnough(3032, 1));

            Overnight();
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)Tile(5, 4), out chest));
            Assert.True(chest.transform.Find("UI/Stash").GetComponent<Inventory>().HasEnough(3032, 1));
            // While it holds an item, the chest is expected not to be Breakable.
            Assert.False(chest.Breakable);
            TakeFrom(chest, 3032);
            Assert.True(player.Inventory.HasEnough(3032, 1));
            Assert.True(chest.transform.Find("UI/Stash").GetComponent<Inventory>().Empty());
        }

        [Fact]
        public void TheShippingCrateSellsItsItemsOvernight()
        {
            Player player = Farmer((10990, 1), (11000, 3), (2001, 10));
            Aim(Tile(5, 4));
            Press(KeyCode.Mouse0);
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)Tile(5, 4), out FarmSellingCrate crate));
            PutInto(crate, 11000, 2001);
            int coins = GameSave.Instance.CurrentWorld.coins;

            Overnight();

            // The expected coins assume 20 for each of the three 11000 and 2 for each of the ten
            // 2001, so 60 + 20 = 80 more.
            Assert.Equal(coins + 3 * 20 + 10 * 2, GameSave.Instance.CurrentWorld.coins);
            Assert.True(GameManager.Instance.TryGetObject((Vector3Int)Tile(5, 4), out crate));
            Assert.True(crate.transform.Find("UI/Stash").GetComponent<Inventory>().Empty());
            Assert.False(player.Inventory.HasEnough(11000, 1));
        }

        [Fact]
        public void DecorationsStandOnFreeGroundOnly()
        {
            StartFarm();
            GameManager gm = GameManager.Instance;
            // Sub-tiles come six to a tile, so origin is tile (0, 0) times 6; (6, 0) is the next
            // tile to the right and (0, 12) is two rows up.
            Vector3Int origin = (Vector3Int)Tile(0, 0) * 6;
            Assert.NotNull(gm.SetDecorationSubTile(origin + new Vector3Int(0, 0, 0), 10112, null));
            Assert.NotNull(gm.SetDecorationSubTile(origin + new Vector3Int(6, 0, 0), 10991, null));
            Assert.NotNull(gm.SetDecorationSubTile(origin + new Vector3Int(0, 12, 0), 10003, null));
            // 10110 placed half a tile over from the fence at (0, 0) is refused, and
            // SetDecorationSubTile returns null.
            Assert.Null(gm.SetDecorationSubTile(origin + new Vector3Int(3, 0, 0), 10110, null));

            Vector3Int pond = origin + new Vector3Int(FarmScene.PondStart * 6, 0, 0);
            bool canBePlaced = true;
            // The fence's object is tested at the pond's first tile, and the call clears
            // canBePlaced, which starts true, through its ref parameter.
            gm.InvalidDecorationPlacement(ref pond, gm.objects[origin + new Vector3Int(0, 0, 0)], false, false, ref canBePlaced);
            Assert.False(canBePlaced);
            Assert.True(gm.HasWater(Tile(FarmScene.PondStart, 0)));
        }

        [Fact]
        public void TheHousePlacedOnTheFarmLeadsInAndOutAndBringsTheSupplyLetters()
        {
            Player player = Farmer();
            // Play marks Lucia's first scene played; her second waits for the house to stand.
            GameSave.Instance.SetProgressBoolCharacter("LuciaCutscene", true);
            CutsceneTests.WalkInto("LuciaCutscene2Trigger");
            Assert.False(Cutscene.Active);
            player.transform.position = In(FarmScene.Name, new Vector3(4f, 4f, 0f));
            Assert.True(player.Inventory.HasEnough(10100, 1));
            // FindIndex finds the house item's slot, and Alpha1 plus that index selects it.
            Press(KeyCode.Alpha1 + System.Array.FindIndex(player.Inventory.Items.ToArray(), i => i.item != null && i.item.ID() == 10100));
            Aim(Tile(6, 4));
            Press(KeyCode.Mouse0);
            Assert.False(GameSave.Instance.GetProgressBoolWorld("PlacedHouse"));
            // Placing the house only asks first; clicking the first response confirms it, and only
            // then is PlacedHouse set and the item used.
            EventSystem.Click(GameObject.Find("Response0"), PointerEventData.InputButton.Left);
            Engine.Run(0.5f);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("PlacedHouse"));
            Assert.False(player.Inventory.HasEnough(10100, 1));
            Transform door = Engine.Objects<PlayerHouse>().First().transform.Find("Door");

            // Each walk stops once the active scene changes, and the wait then also requires the
            // transition to have finished.
            Approach(() => door.position, () => ScenePortalManager.ActiveSceneName == "Tier1House0");
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Tier1House0" && !GameManager.SceneTransitioning, 5f));
            Transform exit = GameObject.Find("HouseExit").transform;
            Approach(() => exit.position, () => ScenePortalManager.ActiveSceneName == FarmScene.Name);
            Assert.True(Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == FarmScene.Name && !GameManager.SceneTransitioning, 5f));
            // The way out lands by the house's door.
            Assert.InRange(Vector2.Distance(player.transform.position, Engine.Objects<PlayerHouse>().First().transform.Find("Door").position), 0f, 2f);

            // With the house standing, Lucia's second scene walks the player in.
            CutsceneTests.WalkInto("LuciaCutscene2Trigger");
            // The cutscene must end with its flag set, the player inside Tier1House0 and no
            // multipart cutscene still open.
            Assert.True(Engine.RunUntil(() => GameSave.Instance.GetProgressBoolCharacter("LuciaCutscene2") && !GameManager.SceneTransitioning, 10f));
            Assert.Equal("Tier1House0", ScenePortalManager.ActiveSceneName);
            Assert.False(Cutscene.WithinMultipartCutscene);

            // The supplies the farm's letters bring arrive with the next morning.
            Overnight();
            Assert.Contains("FarmSupplies", GameSave.Instance.CurrentSave.characterData.Mail.Keys);
        }
    }
}
