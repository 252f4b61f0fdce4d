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
    /// The "Player" scene with the "Forest" area loaded next to it and initialised as a scene
    /// change of a single-player game does (the game's statics say so: no multiplayer, the
    /// transition over); the player acts through the keys and the mouse.
    /// </summary>
    public sealed class ForestFixture : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-forest-" + Guid.NewGuid().ToString("N"));

        public readonly CharacterData Character = new CharacterData
        {
            professions = new Dictionary<ProfessionType, Profession>
            {
                { ProfessionType.Combat, new Profession() },
                { ProfessionType.Farming, new Profession() },
                { ProfessionType.Mining, new Profession() },
                { ProfessionType.Exploration, new Profession() }
            }
        };

        public ForestFixture()
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            Settings.LoadSettings();
            Scenes.Register();
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameSave").AddComponent<GameSave>());
            SceneManager.LoadScene(PlayerScene.Name);
            SceneManager.LoadScene(ForestScene.Name, LoadSceneMode.Additive);
            GameSave.Instance.CurrentSave = new GameSaveData { characterData = Character, worldData = new WorldData() };
            Scene forest = SceneManager.GetSceneByName(ForestScene.Name);
            foreach (IInitializeOnSceneLoad script in Utilities.Find<IInitializeOnSceneLoad>().Where(s => ((Component)s).gameObject.scene == forest).OrderBy(s => s.Order))
            {
                script.Initialize();
            }
            Engine.Step();
        }

        public void Dispose()
        {
            TestWorld.Reset();
            FishSpawnManager.CanSpawnFish = true;
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        public static PlayerInventory Inventory => Player.Instance.Inventory;

        public float Exp => Character.Professions[ProfessionType.Exploration].experience;

        /// <summary>
        /// A world point from tile units (y is stretched by √2 in the tilted view).
        /// </summary>
        public static Vector2 At(float x, float y) => new Vector2(x, y * Constants.SQRT_TWO);

        /// <summary>
        /// Places a decoration at a tile, as a save or a placing tool does.
        /// </summary>
        public static T Place<T>(int id, int x, int y, byte[] meta = null) where T : Decoration
        {
            return (T)GameManager.Instance.SetDecorationSubTile(new Vector3Int(x * 6, y * 6, 0), id, meta);
        }

        /// <summary>
        /// Puts an item in the first slot, which the player then holds.
        /// </summary>
        public static void Hold(int id)
        {
            Inventory.AddItem(id, 1);
            Engine.Step();
        }

        public static void StandAt(Vector2 position)
        {
            Player.Instance.SetPosition(position);
            Engine.Step();
        }

        public static void Aim(Vector2 world)
        {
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
            Engine.Run(0.6f);
        }

        public static void Interact()
        {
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
            Engine.Run(2.5f);
            foreach (Pickup pickup in Engine.Objects<Pickup>().ToList())
            {
                if (pickup)
                {
                    Player.Instance.SetPosition(pickup.transform.position);
                    Engine.Run(1f);
                }
            }
        }

        public static void Overnight()
        {
            GameManager.Instance.UpdateDecorationsOvernight();
            Engine.Step();
        }
    }

    public class ForagingTests : IDisposable
    {
        readonly ForestFixture forest = new ForestFixture();

        public void Dispose() => forest.Dispose();

        static Vector3Int Cell(int x, int y) => new Vector3Int(x, y, 0);

        Tree ChopDown()
        {
            Tree tree = ForestFixture.Place<Tree>(ForestScene.OakTree, 5, 2);
            ForestFixture.Hold(3300);
            ForestFixture.StandAt(ForestFixture.At(4.2f, 2.5f));
            ForestFixture.Aim(ForestFixture.At(5.5f, 2.5f));
            for (int i = 0; i < 12 && !tree.data.fallen; i++)
            {
                ForestFixture.Swing();
            }
            Assert.True(tree.data.fallen);
            return tree;
        }

        [Fact]
        public void AChoppedTreeFallsDropsLogsGivesExpAndItsStumpStaysInTheWild()
        {
            Tree tree = ChopDown();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(2002, 4));
            Assert.Equal(5f, forest.Exp);
            Assert.True(GameManager.Instance.TryGetObject(Cell(5, 2), out Tree stump) && stump == tree);

            ForestFixture.Overnight();
            Assert.True(tree.data.fallen);
        }

        [Fact]
        public void AStumpOnTheFarmRegrowsOnSomeNight()
        {
            Tree tree = ChopDown();
            SceneSettingsManager.Instance.sceneDictionary[ForestScene.BuildIndex].mapType = MapType.Farm;
            for (int night = 0; night < 30 && tree.data.fallen; night++)
            {
                ForestFixture.Overnight();
            }
            Assert.False(tree.data.fallen);
            Assert.True(tree.Graphics.gameObject.activeSelf);
        }

        [Fact]
        public void AStumpChoppedOutIsGoneFromTheWorld()
        {
            ChopDown();
            for (int i = 0; i < 8 && GameManager.Instance.TryGetObject(Cell(5, 2), out Tree _); i++)
            {
                ForestFixture.Swing();
            }
            Engine.Run(1.5f);

            Assert.False(GameManager.Instance.TryGetObject(Cell(5, 2), out Tree _));
            Assert.Empty(GameSave.Instance.CurrentWorld.Decorations[ForestScene.BuildIndex]);
            Assert.Equal(10f, forest.Exp);
        }

        [Fact]
        public void TheAxeBreaksWoodDebrisIntoALog()
        {
            ForestFixture.Place<Wood>(ForestScene.WoodDebris, 5, 2);
            ForestFixture.Hold(3300);
            ForestFixture.StandAt(ForestFixture.At(4.2f, 2.5f));
            ForestFixture.Aim(ForestFixture.At(5.5f, 2.5f));
            for (int i = 0; i < 4 && GameManager.Instance.TryGetObject(Cell(5, 2), out Wood _); i++)
            {
                ForestFixture.Swing();
            }
            ForestFixture.Collect();

            Assert.False(GameManager.Instance.TryGetObject(Cell(5, 2), out Wood _));
            Assert.True(ForestFixture.Inventory.HasEnough(2002, 1));
            Assert.Equal(1f, forest.Exp);
        }

        [Fact]
        public void TheScytheSweepsACobwebOffATreeForSilk()
        {
            byte[] webbed = ZeroFormatterSerializer.Serialize(new TreeSaveData { cobweb = true });
            Tree tree = ForestFixture.Place<Tree>(ForestScene.OakTree, 5, 2, webbed);
            ForestFixture.Hold(3000);
            ForestFixture.StandAt(ForestFixture.At(4.6f, 2.4f));
            ForestFixture.Aim(ForestFixture.At(6f, 2.4f));
            ForestFixture.Swing();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(2005, 1));
            Assert.False(tree.data.cobweb);
        }

        [Fact]
        public void TheScytheBreaksAPotForItsLoot()
        {
            ForageableChest pot = ForestFixture.Place<ForageableChest>(ForestScene.BreakablePot, 5, 2);
            ForestFixture.Hold(3000);
            ForestFixture.StandAt(ForestFixture.At(4.6f, 2.4f));
            ForestFixture.Aim(ForestFixture.At(6f, 2.4f));
            ForestFixture.Swing();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(3001, 1));
            Assert.False(pot.Graphics.gameObject.activeSelf);
        }

        [Fact]
        public void AForageableIsPickedAndBackTheNextMorning()
        {
            Forageable mushroom = ForestFixture.Place<Forageable>(ForestScene.RedMushroom, 5, 2);
            ForestFixture.StandAt(ForestFixture.At(4.5f, 2.5f));
            ForestFixture.Interact();

            Assert.True(ForestFixture.Inventory.HasEnough(3001, 1));
            Assert.Equal(2f, forest.Exp);
            Assert.False(mushroom.Graphics.gameObject.activeSelf);

            ForestFixture.Overnight();
            Assert.True(mushroom.Graphics.gameObject.activeSelf);
        }

        [Fact]
        public void ShakingAFruitTreeDropsItsFruit()
        {
            ForestFixture.Place<ForageTree>(ForestScene.AppleTree, 5, 2, new byte[] { 1, 1, 1 });
            ForestFixture.StandAt(ForestFixture.At(4.5f, 2.5f));
            ForestFixture.Interact();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(3044, 3));
            Assert.Equal(15f, forest.Exp);
        }

        [Fact]
        public void ClaudesTreeOnlyShakesForAFriend()
        {
            ForestFixture.Place<ForageTree>(ForestScene.ClaudeAppleTree, 5, 2, new byte[] { 1, 0, 1 });
            ForestFixture.StandAt(ForestFixture.At(4.5f, 2.5f));
            ForestFixture.Interact();
            Engine.Run(2.5f);

            Assert.Empty(Engine.Objects<Pickup>());
            Assert.True(DialogueController.Instance.DialogueOnGoing);

            DialogueController.Instance.CancelDialogue();
            forest.Character.Relationships["Claude"] = 10f;
            Engine.Run(1.5f);
            ForestFixture.Interact();
            ForestFixture.Collect();
            Assert.True(ForestFixture.Inventory.HasEnough(3044, 2));
        }

        [Fact]
        public void AForageChestOpensAndSpillsItsLoot()
        {
            Forageable chest = ForestFixture.Place<Forageable>(ForestScene.ForageChest, 5, 2, ZeroFormatterSerializer.Serialize(new ForageableSaveData { active = true }));
            ForestFixture.StandAt(ForestFixture.At(4.5f, 2.5f));
            ForestFixture.Interact();
            ForestFixture.Collect();

            Assert.True(ForestFixture.Inventory.HasEnough(2001, 10));
            Assert.Equal(5f, forest.Exp);
            Assert.False(chest.Graphics.gameObject.activeSelf);
        }
    }
}
