using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The player's jobs, played in the "Player" scene with the small "PlayerTest" area loaded
    /// next to it, as StartGame loads the player and then an area.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-player-" + Guid.NewGuid().ToString("N"));
        readonly CharacterData character = new CharacterData
        {
            professions = new Dictionary<ProfessionType, Profession>
            {
                { ProfessionType.Combat, new Profession() },
                { ProfessionType.Farming, new Profession() },
                { ProfessionType.Mining, new Profession() },
                { ProfessionType.Exploration, new Profession() }
            }
        };

        public PlayerTests()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            Settings.LoadSettings();
            Scenes.Register();
            SceneManager.LoadScene(PlayerScene.Name);
            SceneManager.LoadScene(PlayerScene.TestName, LoadSceneMode.Additive);
            GameSave.Instance.CurrentSave = new GameSaveData { characterData = character, worldData = new WorldData() };
            Engine.Step();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static PlayerInventory Inventory => Player.Instance.Inventory;

        static SlotItemData SlotAt(int slot) => Inventory.Items[slot];

        [Fact]
        public void AnItemOnTheGroundIsPickedUpWhenThePlayerWalksOverIt()
        {
            Pickup pickup = Pickup.Spawn(new Vector3(3, 0, 0), 2001, 5, spawnForce: 0);
            Engine.Run(0.5f);
            Assert.Equal(0, SlotAt(0).amount);

            Player.Instance.SetPosition(new Vector2(3, 0));
            Engine.Run(1f);

            Assert.True(pickup == null);
            Assert.Equal(2001, SlotAt(0).item.ID());
            Assert.Equal(5, SlotAt(0).amount);
        }
    }
}
