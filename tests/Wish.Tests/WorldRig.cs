using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Wish.Tests
{
    /// <summary>
    /// Starts a game as StartGame leaves it: the Player scene with a new character's save, and an
    /// area loaded beside it; a temporary save folder for each test.
    /// </summary>
    public class WorldRig : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-world-" + Guid.NewGuid().ToString("N"));

        public WorldRig()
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

        public static PlaySettings Play => PlaySettingsManager.PlaySettings;

        /// <summary>
        /// A position of the area's own frame (as its builders give it), in the world.
        /// </summary>
        public static Vector3 In(string area, Vector3 position)
        {
            return position + (Vector3)WorldScenes.Origin(area);
        }

        /// <summary>
        /// Boots to the main menu and starts a new character's game in the area, as Play does.
        /// </summary>
        public static DayCycle Start(Speed speed, string area = "Town9")
        {
            Scenes.Register();
            SceneManager.LoadScene(MainMenuScene.Name);
            GameSave.Instance.CurrentSave = new GameSaveData
            {
                characterData = new CharacterData
                {
                    characterName = "Ana",
                    professions = new Dictionary<ProfessionType, Profession>
                    {
                        { ProfessionType.Combat, new Profession() },
                        { ProfessionType.Farming, new Profession() },
                        { ProfessionType.Mining, new Profession() },
                        { ProfessionType.Exploration, new Profession() }
                    }
                },
                worldData = new WorldData()
            };
            ScenePortalManager.Instance.StartGame(WorldScenes.Origin(area), area);
            Engine.RunUntil(() => ScenePortalManager.Instance.FinishedLoadingInitialScenes && !GameManager.SceneTransitioning, 5f);
            Play.DayCycleSpeed = speed;
            return DayCycle.Instance;
        }
    }
}
