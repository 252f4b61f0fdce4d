/*
 * Starts a new game on the farm and walks through portals into the forest (or through the town
 * into the quarry). It then gives tests input-level helpers: hold an item by its hotbar key,
 * stand, aim the mouse, swing, interact, collect drops and run a night. Tile coordinates are
 * relative to the active area's origin and go through At, which stretches y by √2, or Place, which
 * works in sub-tiles. ForagingTests use these to fell trees, clear a stump, break debris and a
 * pot, pick forageables and shake fruit trees. They check the bag, the Exploration experience and
 * whether each decoration shows after one or more nights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wish;
using Xunit;
using ZeroFormatter;

namespace Wish.Tests
{
    /// <summary>
    /// A new character's game started on the farm, as Play does, and the walk through the farm's
    /// east portal into the forest ("Wilderness1"); the player acts through the keys and the mouse.
    /// </summary>
    public sealed class ForestFixture : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the rig exists before
        /// WorldRig.Start loads the farm; Dispose hands it back.
        /// </summary>
        readonly WorldRig rig = new WorldRig();

        public ForestFixture(string area = ForestScene.Name)
        {
            // Every area is reached from the farm at Speed.x0.
            WorldRig.Start(Speed.x0, "2playerfarm");
            // The quarry is reached through the town, so that route takes two portals.
            if (area == ForestScene.QuarryName)
            {
                WalkInto("ToTown");
            }
            // Any area other than the forest goes through the quarry portal; the assert fails at
            // once if the walk ended somewhere else.
            WalkInto(area == ForestScene.Name ? "ToWilderness" : "ToQuarry");
            Assert.Equal(area, ScenePortalManager.ActiveSceneName);
        }

        public void Dispose()
        {
            // Restores the static spawn switch that Cast turns off, so it does not carry into the
            // next test.
            FishSpawnManager.CanSpawnFish = true;
            rig.Dispose();
        }

        public CharacterData Character => GameSave.Instance.CurrentSave.characterData;

        public static void WalkInto(string portal)
        {
            Player.Instance.transform.position = GameObject.Find(portal).transform.position;
            // Waits, 5 s at most, until the transition is over and the player is off the portal's
            // spot; in the new area Find gives null, and the lifted comparison of a position with
            // null is then true.
            Engine.RunUntil(() => !GameManager.SceneTransitioning && Player.Instance.transform.position != GameObject.Find(portal)?.transform.position, 5f);
            // One more second for the new area to settle.
            Engine.Run(1f);
        }

        public static PlayerInventory Inventory => Player.Instance.Inventory;

        /// <summary>
        /// Read afresh on each use, so tests compare the running total of the character's
        /// Exploration experience.
        /// </summary>
        public float Exp => Character.Professions[ProfessionType.Exploration].experience;

        /// <summary>
        /// A world point from tile units of the area's frame (y is stretched by √2 in the tilted view).
        /// </summary>
        public static Vector2 At(float x, float y) => new Vector2(x, y * Constants.SQRT_TWO) + WorldScenes.Origin(ScenePortalManager.ActiveSceneName);

        /// <summary>
        /// Places a decoration at a tile, as a save or a placing tool does.
        /// </summary>
        public static T Place<T>(int id, int x, int y, byte[] meta = null) where T : Decoration
        {
            // Tile arguments are relative to this origin tile of the area loaded now.
            Vector2Int origin = WorldScenes.OriginTile(ScenePortalManager.ActiveSceneName);
            // The call takes sub-tile coordinates, six to a tile: tile (5, 9) in an area whose
            // origin tile is (10, 20) becomes (90, 174). The cast throws if the placed decoration
            // is not a T.
            return (T)GameManager.Instance.SetDecorationSubTile(new Vector3Int((origin.x + x) * 6, (origin.y + y) * 6, 0), id, meta);
        }

        /// <summary>
        /// Puts an item in the bag and presses the number key of its hotbar slot.
        /// </summary>
        public static void Hold(int id)
        {
            // The slot is looked up by ID after adding, so the first slot holding that ID is the
            // one selected.
            Inventory.AddItem(id, 1);
            int slot = Inventory.Items.ToList().FindIndex(s => s.item != null && s.item.ID() == id);
            // Slots 0 to 8 map to keys 1 to 9 and slot 9 to key 0; press and release fall in
            // separate steps so the game sees both a key-down and a key-up frame.
            Input.Press(slot == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + slot);
            Engine.Step();
            Input.Release(slot == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + slot);
            Engine.Step();
            // Confirms the held use item has the type the item database gives for that ID.
            Assert.Equal(ItemDatabase.GetItemData(id).useItem.GetType(), Player.Instance.UseItem.GetType());
        }

        public static void StandAt(Vector2 position)
        {
            // Moves the player at once without walking; the step lets the move take effect before
            // the next input.
            Player.Instance.SetPosition(position);
            Engine.Step();
        }

        public static void Aim(Vector2 world)
        {
            // Mouse input is in screen space, so the world point goes through the main camera;
            // this needs Camera.main to exist.
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0f));
            Engine.Step();
        }

        /// <summary>
        /// One click of the use button, then the swing plays out.
        /// </summary>
        public static void Swing()
        {
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            // 0.6 s lets the swing finish, so back-to-back calls make separate swings.
            Engine.Run(0.6f);
        }

        public static void Interact()
        {
            // Press and release in separate steps, as in Hold.
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        /// <summary>
        /// Lets the drops land, then walks the player over each one.
        /// </summary>
        public static void Collect()
        {
            // 2.5 s for drops to fly out and land before they can be gathered.
            Engine.Run(2.5f);
            // ToList takes a snapshot, since gathering destroys pickups while the loop runs.
            foreach (Pickup pickup in Engine.Objects<Pickup>().ToList())
            {
                // Unity's bool check skips pickups already destroyed, such as one gathered while
                // walking over an earlier one.
                if (pickup)
                {
                    Player.Instance.SetPosition(pickup.transform.position);
                    // One second on each drop to gather it.
                    Engine.Run(1f);
                }
            }
        }

        public static void Overnight()
        {
            // Only decorations get their night update here; tests that need the whole world's
            // night call WorldController instead.
            GameManager.Instance.UpdateDecorationsOvernight();
            Engine.Step();
        }
    }

    public class ForagingTests : IDisposable
    {
        /// <summary>
        /// A fresh forest for every test, as in FishingTests.
        /// </summary>
        readonly ForestFixture forest = new ForestFixture();

        public void Dispose() => forest.Dispose();

        /// <summary>
        /// Tile lookups use z 0.
        /// </summary>
        static Vector3Int Cell(int x, int y) => new Vector3Int(x, y, 0);

        static T Standing<T>(Vector2Int tile) where T : Decoration
        {
            // Fails the test unless a decoration of type T is registered at that tile.
            Assert.True(GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out T decoration));
            return decoration;
        }

        Tree ChopDown(Tree tree)
        {
            // The tree's Position divided by tileSize gives its tile; the player stands 0.8 tile
            // west and half a tile up and aims at the tile's centre.
            Vector2Int tile = (Vector2Int)tree.Position / GameManager.tileSize;
            ForestFixture.Hold(3300);
            ForestFixture.StandAt(ForestFixture.At(tile.x - 0.8f, tile.y + 0.5f));
            ForestFixture.Aim(ForestFixture.At(tile.x + 0.5f, tile.y + 0.5f));
            // At most 12 swings, stopping once the tree falls so no extra swing hits the stump.
            for (int i = 0; i < 12 && !tree.data.fallen; i++)
            {
                ForestFixture.Swing();
            }
            Assert.True(tree.data.fallen);
            return tree;
        }

        [Fact]
        public void AnOakOfTheForestFallsToTheAxeForLogsAndItsStumpStaysInTheWild()
        {
            Tree tree = ChopDown(Standing<Tree>(ForestScene.OakTiles[0]));
            ForestFixture.Collect();

            // Felling alone gives four of item 2002 and 5 Exploration experience.
            Assert.True(ForestFixture.Inventory.HasEnough(2002, 4));
            Assert.Equal(5f, forest.Exp);

            ForestFixture.Overnight();
            // A night in the forest leaves the stump fallen; the next test turns the scene into a
            // farm to see regrowth.
            Assert.True(tree.data.fallen);
        }

        [Fact]
        public void AStumpOnTheFarmRegrowsOnSomeNight()
        {
            Tree tree = ChopDown(Standing<Tree>(ForestScene.OakTiles[0]));
            // Marks the forest scene as a farm in the shared scene settings, then tries up to 30
            // nights until the stump regrows.
            SceneSettingsManager.Instance.sceneDictionary[ForestScene.BuildIndex].mapType = MapType.Farm;
            for (int night = 0; night < 30 && tree.data.fallen; night++)
            {
                ForestFixture.Overnight();
            }
            Assert.False(tree.data.fallen);
            // A regrown tree shows its graphics again.
            Assert.True(tree.Graphics.gameObject.activeSelf);
        }

        [Fact]
        public void AStumpChoppedOutIsGoneAndAnOakTileGrowsANewOakOnSomeNight()
        {
            Vector2Int tile = ForestScene.OakTiles[0];
            ChopDown(Standing<Tree>(tile));
            // Swings up to 8 more times while a Tree is still registered at the tile; the 1.5 s
            // after let the removal and drops play out.
            for (int i = 0; i < 8 && GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Tree _); i++)
            {
                ForestFixture.Swing();
            }
            Engine.Run(1.5f);

            Assert.False(GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Tree _));
            // 10 in all: 5 for felling, as the first test shows, and 5 more for clearing the
            // stump.
            Assert.Equal(10f, forest.Exp);
            // Up to 60 full world nights until a Tree is registered at the tile again, and that
            // new tree must be standing.
            for (int night = 0; night < 60 && !GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Tree _); night++)
            {
                WorldController.Instance.UpdateWorldForOverNight();
                Engine.Step();
            }
            Assert.False(Standing<Tree>(tile).data.fallen);
        }

        [Fact]
        public void TheAxeBreaksWoodDebrisIntoALog()
        {
            Vector2Int tile = ForestScene.Debris;
            // Only asserts the debris is there before starting.
            Standing<Wood>(tile);
            ForestFixture.Hold(3300);
            ForestFixture.StandAt(ForestFixture.At(tile.x - 0.8f, tile.y + 0.5f));
            ForestFixture.Aim(ForestFixture.At(tile.x + 0.5f, tile.y + 0.5f));
            // Up to four swings while the Wood is still registered.
            for (int i = 0; i < 4 && GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Wood _); i++)
            {
                ForestFixture.Swing();
            }
            ForestFixture.Collect();

            Assert.False(GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Wood _));
            Assert.True(ForestFixture.Inventory.HasEnough(2002, 1));
            // Debris gives 1 experience.
            Assert.Equal(1f, forest.Exp);
        }

        [Fact]
        public void ThePickaxeLeavesAnOakDebrisAndThePotStanding()
        {
            // Item 3100 is held and the same three swings go to each target.
            ForestFixture.Hold(3100);
            foreach (Vector2Int tile in new[] { ForestScene.OakTiles[0], ForestScene.Debris, ForestScene.Pot })
            {
                ForestFixture.StandAt(ForestFixture.At(tile.x - 0.8f, tile.y + 0.5f));
                ForestFixture.Aim(ForestFixture.At(tile.x + 0.5f, tile.y + 0.5f));
                for (int i = 0; i < 3; i++)
                {
                    ForestFixture.Swing();
                }
                // Any Decoration counts, so this proves only that something still stands at each
                // tile after three swings.
                Assert.True(GameManager.Instance.TryGetObject(Cell(tile.x, tile.y), out Decoration _));
            }
        }

        [Fact]
        public void TheScytheBreaksThePotAndSweepsACobwebOffATree()
        {
            ForageableChest pot = Standing<ForageableChest>(ForestScene.Pot);
            // ZeroFormatter turns tree save data with a cobweb into the meta bytes Place hands to
            // the new tree.
            byte[] webbed = ZeroFormatterSerializer.Serialize(new TreeSaveData { cobweb = true });
            // Tile (5, 9), the second spot the loop below aims at.
            Tree tree = ForestFixture.Place<Tree>(ForestScene.OakTree, 5, 9, webbed);
            ForestFixture.Hold(3000);
            foreach (Vector2Int tile in new[] { ForestScene.Pot, new Vector2Int(5, 9) })
            {
                // Closer than for the axe: 0.4 tile west, aiming a full tile east; one swing each,
                // then collect.
                ForestFixture.StandAt(ForestFixture.At(tile.x - 0.4f, tile.y + 0.4f));
                ForestFixture.Aim(ForestFixture.At(tile.x + 1f, tile.y + 0.4f));
                ForestFixture.Swing();
                ForestFixture.Collect();
            }

            // The pot gives 3001 and hides; the tree gives 2005 and loses its cobweb.
            Assert.True(ForestFixture.Inventory.HasEnough(3001, 1));
            Assert.False(pot.Graphics.gameObject.activeSelf);
            Assert.True(ForestFixture.Inventory.HasEnough(2005, 1));
            Assert.False(tree.data.cobweb);
        }

        [Fact]
        public void TheMushroomIsPickedAndBackTheNextMorning()
        {
            Forageable mushroom = Standing<Forageable>(ForestScene.Mushroom);
            ForestFixture.StandAt(ForestFixture.At(ForestScene.Mushroom.x - 0.5f, ForestScene.Mushroom.y + 0.5f));
            // Standing half a tile west and up, the interact key picks it with no tool.
            ForestFixture.Interact();

            Assert.True(ForestFixture.Inventory.HasEnough(3001, 1));
            // The mushroom gives 2 experience.
            Assert.Equal(2f, forest.Exp);
            Assert.False(mushroom.Graphics.gameObject.activeSelf);

            // One full world night shows the same object's graphics again.
            WorldController.Instance.UpdateWorldForOverNight();
            Engine.Step();
            Assert.True(mushroom.Graphics.gameObject.activeSelf);
        }

        [Fact]
        public void TheFruitTreeGrowsFruitOvernightAndShakingItDropsIt()
        {
            ForageTree tree = Standing<ForageTree>(ForestScene.FruitTree);
            // Up to 20 world nights until the tree can be interacted with.
            for (int night = 0; night < 20 && !tree.InteractionPoint.canInteract; night++)
            {
                WorldController.Instance.UpdateWorldForOverNight();
                Engine.Step();
            }
            // Counts spots with a sprite set, using Unity's bool check on the sprite; that count
            // sets the expected items and experience.
            int fruit = tree.spots.Count(spot => spot.sprite);
            Assert.InRange(fruit, 1, 3);
            ForestFixture.StandAt(ForestFixture.At(ForestScene.FruitTree.x - 0.5f, ForestScene.FruitTree.y + 0.5f));
            ForestFixture.Interact();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(3044, fruit));
            // 5 experience per fruit, so 2 fruits give 10.
            Assert.Equal(5f * fruit, forest.Exp);
            // Once shaken, the tree cannot be interacted with.
            Assert.False(tree.InteractionPoint.canInteract);
        }

        [Fact]
        public void ClaudesTreeOnlyShakesForAFriend()
        {
            // The meta bytes go to the tree as they stand; the tree is at tile (5, 9) and the
            // player stands half a tile west and up.
            ForestFixture.Place<ForageTree>(ForestScene.ClaudeAppleTree, 5, 9, new byte[] { 1, 0, 1 });
            ForestFixture.StandAt(ForestFixture.At(4.5f, 9.5f));
            ForestFixture.Interact();
            Engine.Run(2.5f);

            // With no relationship to Claude, interacting drops nothing and opens a dialogue
            // instead.
            Assert.Empty(Engine.Objects<Pickup>());
            Assert.True(DialogueController.Instance.DialogueOnGoing);

            // The dialogue is closed and the relationship set to 10; 1.5 s pass before the next
            // interaction.
            DialogueController.Instance.CancelDialogue();
            forest.Character.Relationships["Claude"] = 10f;
            Engine.Run(1.5f);
            ForestFixture.Interact();
            ForestFixture.Collect();
            // Now shaking drops two of 3044.
            Assert.True(ForestFixture.Inventory.HasEnough(3044, 2));
        }

        [Fact]
        public void TheForageChestOpensAndSpillsItsLoot()
        {
            Forageable chest = Standing<Forageable>(ForestScene.Chest);
            ForestFixture.StandAt(ForestFixture.At(ForestScene.Chest.x - 0.5f, ForestScene.Chest.y + 0.5f));
            ForestFixture.Interact();
            ForestFixture.Collect();

            // The chest gives 2001 and 5 experience, then hides.
            Assert.True(ForestFixture.Inventory.HasEnough(2001, 1));
            Assert.Equal(5f, forest.Exp);
            Assert.False(chest.Graphics.gameObject.activeSelf);
        }
    }
}
