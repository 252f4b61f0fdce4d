using System;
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
            Engine.Reset();
            GameManager.SceneTransitioning = false;
            Cutscene.Active = false;
        }

        public void Dispose()
        {
            Engine.Reset();
            SceneManager.Register(1, "Player", () => { });
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        public static PlaySettings Play => PlaySettingsManager.PlaySettings;

        public static DayCycle Start(Speed speed, string area = "Town9")
        {
            Scenes.Register();
            SceneManager.Register(1, "Player", () =>
            {
                new GameObject("GameSave").AddComponent<GameSave>().AddNewCharacter(new CharacterData { characterName = "Ana" });
                WorldScenes.BuildManagers();
                GameObject player = new GameObject("Player");
                player.tag = "Player";
                player.AddComponent<Rigidbody2D>();
                player.AddComponent<CircleCollider2D>().radius = 0.3f;
                player.AddComponent<Player>();
                player.AddComponent<QuestList>();
            });
            Settings.LoadSettings();
            SceneManager.LoadScene("Player");
            Play.DayCycleSpeed = speed;
            SceneManager.LoadScene(area, LoadSceneMode.Additive);
            ScenePortalManager.Instance.InitializeScene();
            Engine.Step();
            return DayCycle.Instance;
        }
    }
}
