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
            // The mail and shop managers the overnight pass reaches, kept for the whole game.
            UnityEngine.Object.DontDestroyOnLoad(MailScene.AddMailManager().gameObject);
            // The shop manager rolls the general store's stock as it wakes, its table set as in
            // the inspector.
            GameObject sales = new GameObject("SaleManager");
            sales.SetActive(false);
            SaleManager saleManager = sales.AddComponent<SaleManager>();
            saleManager.merchantTables = new List<MerchantTable> { ShopScene.GeneralStore };
            saleManager.saleTables = new Dictionary<SaleType, MerchantTable>();
            sales.SetActive(true);
            UnityEngine.Object.DontDestroyOnLoad(sales);
            ScenePortalManager.Instance.StartGame(Vector2.zero, area);
            Engine.RunUntil(() => ScenePortalManager.Instance.FinishedLoadingInitialScenes && !GameManager.SceneTransitioning, 5f);
            Play.DayCycleSpeed = speed;
            return DayCycle.Instance;
        }
    }
}
