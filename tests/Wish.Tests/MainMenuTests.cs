/*
 * Drives the program from its main menu through clicks, typed text, key presses and direct widget
 * values, and checks what the saves, the screen and the loaded scenes hold afterwards. Each test
 * gets its own temporary data folder through the WISH_DATA_PATH environment variable, which is set
 * before the first start and deleted on disposal, so saves from one test never reach another.
 * StartProgram rebuilds the world and loads the menu scene as a restart would, so calling it in
 * the middle of a test checks only what survived through files. UI objects are found by GameObject
 * name across all loaded scenes, and n chooses among same-named clones.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Wish.Tests
{
    public class MainMenuTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form gives each test instance a folder name that no other instance
        /// uses.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));

        public MainMenuTests()
        {
            // The variable is set before the first start, so that start already reads saves and
            // options from the empty folder.
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            StartProgram();
        }

        public void Dispose()
        {
            // The world is reset first and the folder is then deleted recursively, subfolders
            // included, so the next test starts with no world state and no files.
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            Directory.Delete(dataPath, true);
        }

        /// <summary>As the host starts: a fresh world, then the first scene.</summary>
        static void StartProgram()
        {
            // Reset, then Register, then the menu scene load, then one step, so the menu's objects
            // exist before any lookup.
            TestWorld.Reset();
            Scenes.Register();
            SceneManager.LoadScene(MainMenuScene.Name);
            Engine.Step();
        }

        static GameObject Named(string name, int n = 1)
        {
            // n counts from 1: Skip(n - 1) takes the nth match, and a missing name or an n that is
            // too large gives null, which Click's assert reports with the name.
            return Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
        }

        static void Click(string name, int n = 1)
        {
            Assert.True(EventSystem.Click(Named(name, n)), "nothing to click: " + name);
            Engine.Step();
        }

        static void Type(string name, string text)
        {
            Assert.True(EventSystem.TypeText(Named(name), text));
            Engine.Step();
        }

        static string[] Shown(string name)
        {
            // Collects the text of every TMP_Text with that name, so an empty result shows that
            // the menu holding that label is not open.
            return Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
        }

        static void OpenNewCharacter()
        {
            Click("Play");
            Click("SinglePlayer");
            Click("NewCharacter");
        }

        static CharacterData SavedCharacter(int index)
        {
            // The index is taken from the save list as it was read at the last start.
            return GameSave.Instance.Saves[index].characterData;
        }

        [Fact]
        public void TheProgramStartsOnTheHomeMenuAndTheButtonsSwitchMenus()
        {
            // Each menu's title is shown only while that menu is open; the Multiplayer button also
            // sets GameManager.Multiplayer, and the last check finds exactly one of the three
            // titles.
            Assert.Equal(new[] { "Main Menu" }, Shown("HomeMenuTitle"));
            Click("Play");
            Assert.Empty(Shown("HomeMenuTitle"));
            Click("SinglePlayer");
            Assert.Equal(new[] { "Characters" }, Shown("CharacterMenuTitle"));
            Click("Back");
            Click("Multiplayer");
            Assert.Equal(new[] { "Multiplayer" }, Shown("MultiplayerMenuTitle"));
            Assert.True(GameManager.Multiplayer);
            Click("Back");
            Click("Back");
            Click("Options");
            Assert.Equal(new[] { "Options" }, Shown("OptionsMenuTitle"));
            Assert.Single(Shown("OptionsMenuTitle").Concat(Shown("HomeMenuTitle")).Concat(Shown("ModeMenuTitle")));
        }

        [Fact]
        public void ANewCharacterIsSavedWithItsNameRaceStylesAndColours()
        {
            OpenNewCharacter();
            Type("NameInput", "Ada");
            // The second race button, the female body, the second hair style and the first colour
            // together give the style Hair2Red; after Confirm and a restart the save must hold the
            // elf race, male false and the default body style.
            Click("RaceButton(Clone)", 2);
            Click("Female");
            Click("HairTab");
            Click("ClothingButton(Clone)", 2);
            Click("ColorButton(Clone)", 1);
            Assert.Equal(new[] { "Hair2Red" }, Shown("CurrentClothing"));
            Click("Confirm");

            StartProgram();
            CharacterData saved = SavedCharacter(0);
            Assert.Equal("Ada", saved.characterName);
            Assert.Equal((byte)Race.Elf, saved.race);
            Assert.False(saved.male);
            Assert.Equal("Hair2Red", saved.StyleData[(byte)ClothingLayer.Hair]);
            Assert.Equal("Body1", saved.StyleData[(byte)ClothingLayer.Body]);
        }

        [Fact]
        public void AnEmptyNameIsPlayerUntilTypedAndBobOnceEmptiedByHand()
        {
            // The first character is confirmed without the name field being touched and gets
            // Player; the second has its field set to the empty string and gets Bob, so the two
            // empty cases take different defaults.
            OpenNewCharacter();
            Click("Confirm");
            StartProgram();
            OpenNewCharacter();
            Type("NameInput", "");
            Click("Confirm");

            StartProgram();
            Assert.Equal(new[] { "Player", "Bob" }, GameSave.Instance.Saves.Select(s => s.characterData.characterName));
        }

        [Fact]
        public void TheLoadMenuListsSavesAfterARestartAndADeletedOneStaysGone()
        {
            // Every character is followed by a restart, so the load menu's list comes only from
            // the files that were written.
            foreach (string name in new[] { "Ada", "Bo" })
            {
                OpenNewCharacter();
                Type("NameInput", name);
                Click("Confirm");
                StartProgram();
            }
            Click("Play");
            Click("SinglePlayer");
            Click("LoadCharacter");
            Assert.Equal(new[] { "Ada", "Bo" }, Shown("PlayerName"));
            Assert.Equal(new[] { "Day 1", "Day 1" }, Shown("DayYear"));

            // Deleting the first entry removes it from the list at once, and after a restart it is
            // gone from the saves as well.
            Click("Delete", 1);
            Assert.Equal(new[] { "Bo" }, Shown("PlayerName"));
            StartProgram();
            Assert.Equal(new[] { "Bo" }, GameSave.Instance.Saves.Select(s => s.characterData.characterName));
        }

        [Fact]
        public void OptionsAreSavedAndAppliedOnTheNextStart()
        {
            Click("Options");
            Named("MasterVolume").GetComponent<Slider>().value = 0.8f;
            Named("MusicVolume").GetComponent<Slider>().value = 0.2f;
            // The zoom slider at 0.9 shows 4x; after the restart the slider reads 1 while the
            // label still reads 4x.
            Named("Zoom").GetComponent<Slider>().value = 0.9f;
            Assert.Equal(new[] { "4x" }, Shown("ZoomLevel"));
            // Dropdown entry 0 must come back on the next start as a 1280 by 720 window at 60.
            Named("Resolution").GetComponent<TMP_Dropdown>().value = 0;
            Named("Fullscreen").GetComponent<Toggle>().isOn = false;

            StartProgram();
            Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Engine.Run(8f);
            // The music's volume must be master times music, 0.8 × 0.2 = 0.16, checked to three
            // decimal places.
            Assert.Equal(0.8f * 0.2f, Named("MenuMusic").GetComponent<AudioSource>().volume, 3);
            Click("Options");
            Assert.Equal(0.8f, Named("MasterVolume").GetComponent<Slider>().value);
            Assert.Equal(1f, Named("Zoom").GetComponent<Slider>().value);
            Assert.Equal(new[] { "4x" }, Shown("ZoomLevel"));
            Assert.Equal(new[] { "1280 x 720 (60)" }, Shown("ResolutionText"));
            Assert.False(Named("Fullscreen").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void PlayLoadsThePlayerSceneAndTheTrainForANewCharacterWithNoAddOnFlags()
        {
            OpenNewCharacter();
            // Confirm starts play at once: the player scene sits at index 0 and the train at 1,
            // the menu player is gone, the Slept and cutscene flags are set and the add-on flag
            // stays unset.
            Click("Confirm");
            Engine.Run(0.5f);

            Assert.Equal("Player", SceneManager.GetSceneAt(0).name);
            Assert.Equal("TrainInterior", SceneManager.GetSceneAt(1).name);
            Assert.Null(Named("MenuPlayer"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("Slept"));
            // Lucia's first scene, which the train intro plays, is not played again in town.
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("LuciaCutscene"));
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("BabyDragon"));
            Engine.Run(3f);
            Assert.NotNull(Player.Instance);
            // After three more seconds the player must stand at the fixed start point, checked to
            // two decimal places.
            Assert.Equal(76.83f, Player.Instance.transform.position.x, 2);
            Assert.Equal(62.52f, Player.Instance.transform.position.y, 2);
        }

        [Fact]
        public void RandomPicksEveryStyleOfALayerTheLastIncludedAndTheBodyHasNoArrows()
        {
            OpenNewCharacter();
            // The body layer has no next arrow.
            Assert.Null(Named("BodyNext"));
            System.Collections.Generic.HashSet<string> hair = new System.Collections.Generic.HashSet<string>();
            // Thirty random picks must together reach all three hair styles, the last one
            // included; the chance that a uniform pick misses one style is about 3 × (2/3)^30,
            // roughly 0.000016.
            for (int i = 0; i < 30; i++)
            {
                Click("Random");
                hair.Add(MainMenuController.Instance.characterCreation.CurrentCharacter.StyleData[(byte)ClothingLayer.Hair]);
            }
            Assert.Equal(new[] { "Hair1", "Hair2", "Hair3" }, hair.OrderBy(h => h));
        }

        /// <summary>
        /// A character past Anne's first scene, saved as the new-character menu saves it; Play then
        /// starts it on the farm.
        /// </summary>
        static void SaveFarmer()
        {
            OpenNewCharacter();
            // The character is added without Confirm and the flags are set by hand; writing the
            // file is what lets it survive the restart that follows.
            GameSave.Instance.AddNewCharacter(MainMenuController.Instance.characterCreation.CurrentCharacter);
            GameSave.Instance.SetProgressBoolCharacter("Intro", true);
            GameSave.Instance.SetProgressBoolCharacter("AnneCutscene1", true);
            GameSave.Instance.SetProgressBoolCharacter("petunlockDog", true);
            GameSave.Instance.WriteCharacterToFile();
        }

        static void LoadFirstCharacter()
        {
            Click("Play");
            Click("SinglePlayer");
            Click("LoadCharacter");
            // Select loads the first save, and three seconds give its scenes time to load.
            Click("Select");
            Engine.Run(3f);
        }

        static void Key(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>The in-game menu's Exit, back to the main menu; answers what was printed meanwhile.</summary>
        static string Exit()
        {
            // Console output is captured so callers can check what the exit printed; restoring the
            // writer in finally keeps a failing step from leaving the console redirected.
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Key(KeyCode.Escape);
                Click("Exit");
                Engine.Run(3f);
            }
            finally
            {
                Console.SetOut(output);
            }
            // This is asserted only after the console is restored, so a failure here still leaves
            // the output writer in place.
            Assert.Equal(new[] { "Main Menu" }, Shown("HomeMenuTitle"));
            return printed.ToString();
        }

        [Fact]
        public void AHeldQuestIsInTheLogWithItsProgressAfterExitAndLoadAndAfterARestart()
        {
            SaveFarmer();
            StartProgram();
            LoadFirstCharacter();
            // Progress on one quest and a second started quest must survive both an exit and load
            // and a full restart; Q opens the log, where the planting quest's text reads 1/1 and
            // 0/1 each time.
            Player.Instance.QuestList.GetQuest("Intro1Quest").SetProgress("plant", 1);
            Player.Instance.QuestList.StartQuest("TheSunDragonsProtection1Quest");
            Exit();

            LoadFirstCharacter();
            Key(KeyCode.Q);
            Assert.Equal(new[] { "Plant seeds 1/1\nWater seeds 0/1" }, Shown("Progress").Where(p => p.StartsWith("Plant")));
            Key(KeyCode.Escape);
            Exit();

            StartProgram();
            LoadFirstCharacter();
            Key(KeyCode.Q);
            Assert.Equal(new[] { "Plant seeds 1/1\nWater seeds 0/1" }, Shown("Progress").Where(p => p.StartsWith("Plant")));
            Key(KeyCode.Escape);
            Assert.Equal(2, Player.Instance.QuestList.questLog.Count);
            // The town's quest manager reads the held quest of the farm's Lucia as the town loads.
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                // Walking into ToTown loads Town9 at scene index 1, and neither that load nor the
                // exit after it may print an Exception.
                CutsceneTests.WalkInto("ToTown");
                Engine.Run(3f);
            }
            finally
            {
                Console.SetOut(output);
            }
            Assert.Equal("Town9", SceneManager.GetSceneAt(1).name);
            Assert.DoesNotContain("Exception", printed + Exit());
        }

        [Fact]
        public void AfterARestartTheFarmHasItsDecorationsWithTheRecordPlayingAndTheDogBesideThePlayer()
        {
            SaveFarmer();
            StartProgram();
            LoadFirstCharacter();
            Exit();
            LoadFirstCharacter();
            // The record in the hand, by the record player.
            Player.Instance.Inventory.AddItem(2200, 1);
            // F uses the record player; after E a single PetPanel exists, whose dog icon is
            // clicked, and E is pressed again before the exit.
            Key(KeyCode.Alpha2);
            Player.Instance.transform.position = Object.FindObjectOfType<RecordPlayer>().transform.position + new Vector3(0.5f, -0.5f, 0f);
            Engine.Step();
            Key(KeyCode.F);
            Key(KeyCode.E);
            EventSystem.Click(Engine.Objects<PetPanel>().Single().transform.Find("DogIcon").gameObject);
            Key(KeyCode.E);
            Exit();

            StartProgram();
            LoadFirstCharacter();
            // After the restart the decorations are present, the record player offers Stop and
            // exactly one looping audio source plays, and the pet stands within two units of the
            // player.
            Assert.NotNull(Object.FindObjectOfType<Mailbox>());
            Assert.NotNull(Object.FindObjectOfType<CraftingTable>());
            Assert.Equal("Stop", Object.FindObjectOfType<RecordPlayer>().InteractionPoint.interactionText[0]);
            Assert.True(AudioManager.Instance.GetComponents<AudioSource>().Single(source => source.loop).isPlaying);
            Assert.InRange(Vector2.Distance(Player.Instance.PlayerPet.transform.position, Player.Instance.transform.position), 0f, 2f);
        }

        [Fact]
        public void ACharacterPastTheIntroWithAPlacedHouseStartsInTheHouseAndTheInGameMenuSavesAndExits()
        {
            OpenNewCharacter();
            // Unlike SaveFarmer, only Intro and the world flag PlacedHouse are set, and with these
            // the load starts in Tier1House0 at 48, 68.
            GameSave.Instance.AddNewCharacter(MainMenuController.Instance.characterCreation.CurrentCharacter);
            GameSave.Instance.SetProgressBoolCharacter("Intro", true);
            GameSave.Instance.SetProgressBoolWorld("PlacedHouse", true);
            GameSave.Instance.WriteCharacterToFile();

            StartProgram();
            Click("Play");
            Click("SinglePlayer");
            Click("LoadCharacter");
            Click("Select");
            Engine.Run(3f);
            Assert.Equal("Tier1House0", SceneManager.GetSceneAt(1).name);
            Assert.Equal(48f, Player.Instance.transform.position.x, 2);
            Assert.Equal(68f, Player.Instance.transform.position.y, 2);

            // After twenty seconds Escape opens the in-game menu, which stops time and shows zoom
            // 3x; Exit saves the clock, so the load list shows 06:23 and the clock reads 06:26
            // once the character has loaded again.
            Engine.Run(20f);
            Input.Press(KeyCode.Escape);
            Engine.Step();
            Input.Release(KeyCode.Escape);
            Assert.Equal(new[] { "3x" }, Shown("ZoomLevel"));
            Assert.Equal(0f, Time.timeScale);
            Click("Exit");
            Engine.Run(3f);
            Assert.Equal(new[] { "Main Menu" }, Shown("HomeMenuTitle"));
            Click("Play");
            Click("SinglePlayer");
            Click("LoadCharacter");
            Assert.Equal(new[] { "06:23" }, Shown("TimeOfDay"));
            Click("Select");
            Engine.Run(3f);
            Assert.Equal("Tier1House0", SceneManager.GetSceneAt(1).name);
            Assert.Equal("06:26", DayCycle.Instance.Time.ToString("HH:mm"));
        }
    }
}
