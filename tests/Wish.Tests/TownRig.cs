using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Wish.Tests
{
    /// <summary>
    /// The "Player" scene with the "Town" area loaded next to it, as StartGame loads them, and the
    /// player's input: keys, clicks, walking up to someone.
    /// </summary>
    public abstract class TownRig : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-town-" + Guid.NewGuid().ToString("N"));

        protected TownRig()
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            Settings.LoadSettings();
            Scenes.Register();
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameSave").AddComponent<GameSave>());
            SceneManager.LoadScene(PlayerScene.Name);
            if (!DayCycle.Instance)
            {
                // The clock the spawners read the day and hour from (not run here: tests raise its
                // hour and day events), and the play settings that set walking speed.
                using (Engine.Build())
                {
                    SceneFields.Set(new GameObject("DayCycle").AddComponent<DayCycle>(), "_timeTMP", new GameObject("Time").AddComponent<TextMeshProUGUI>());
                    PlaySettings play = ScriptableObject.CreateInstance<PlaySettings>();
                    play.DayCycleSpeed = Speed.x1;
                    SceneFields.Set(new GameObject("PlaySettingsManager").AddComponent<PlaySettingsManager>(), "_playSettings", play);
                }
            }
            GameSave.Instance.CurrentSave = new GameSaveData
            {
                characterData = new CharacterData
                {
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
            Engine.Step();
            SceneManager.LoadScene(TownScene.Name, LoadSceneMode.Additive);
            InitializeArea(TownScene.Name);
            Engine.Step();
        }

        /// <summary>
        /// Runs the area's scene-load scripts in their order, as ScenePortalManager.InitializeScene
        /// does after an area loads.
        /// </summary>
        protected static void InitializeArea(string area)
        {
            foreach (IInitializeOnSceneLoad script in Engine.Objects<MonoBehaviour>().Where(x => x.gameObject.scene.name == area).OfType<IInitializeOnSceneLoad>().OrderBy(x => x.Order).ToList())
            {
                script.Initialize();
            }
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

        protected static NPCAI Mira => NPCManager.Instance.GetRealNPC(QuestContent.NPCName);

        protected static void Key(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        protected static void Click(GameObject go)
        {
            Input.Press(KeyCode.Mouse0);
            EventSystem.Click(go);
            Input.Release(KeyCode.Mouse0);
            Engine.Step();
        }

        /// <summary>
        /// Stands the player just left of target and presses the interact key.
        /// </summary>
        protected static void Interact(Transform target)
        {
            Player.Instance.transform.position = target.position + new Vector3(-0.8f, 0f, 0f);
            Engine.Step();
            Key(KeyCode.F);
        }

        protected static GameObject Box(string path)
        {
            return DialogueController.Instance.transform.Find("DialogueBox/" + path).gameObject;
        }

        protected static string Shown(string path = "Text")
        {
            return Box(path).GetComponent<TextMeshProUGUI>().text;
        }

        /// <summary>
        /// Clicks the shown response with that text.
        /// </summary>
        protected static void Choose(string text)
        {
            for (int i = 0; i < DialogueScene.ResponseButtons; i++)
            {
                GameObject button = Box("Response" + i);
                if (button.activeInHierarchy && Shown("Response" + i + "/Text").Contains(text))
                {
                    Click(button);
                    return;
                }
            }
            throw new InvalidOperationException("No response " + text + " shown");
        }

        protected static GameObject UI(string name)
        {
            return Player.Instance.transform.Find("UI").GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }
    }
}
