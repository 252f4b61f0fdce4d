using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wish;

namespace Wish.Tests
{
    /// <summary>
    /// A test played in the "Player" scene with an area loaded next to it, as StartGame loads the
    /// player and then an area, for a new character with every profession at its start.
    /// </summary>
    public abstract class PlayerSceneTest : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-player-" + Guid.NewGuid().ToString("N"));
        protected readonly CharacterData character = new CharacterData
        {
            professions = new Dictionary<ProfessionType, Profession>
            {
                { ProfessionType.Combat, new Profession() },
                { ProfessionType.Farming, new Profession() },
                { ProfessionType.Mining, new Profession() },
                { ProfessionType.Exploration, new Profession() }
            }
        };

        protected PlayerSceneTest(string area)
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            Settings.LoadSettings();
            Scenes.Register();
            // The save lives on the boot object of the first scene, which outlasts scene loads.
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameSave").AddComponent<GameSave>());
            GameSave.Instance.CurrentSave = new GameSaveData { characterData = character, worldData = new WorldData() };
            SceneManager.LoadScene(PlayerScene.Name);
            SceneManager.LoadScene(area, LoadSceneMode.Additive);
            Engine.Step();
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
    }
}
