/*
 * Runs quests end to end in the rig's town. The tests cover taking a quest in Mira's dialogue, the
 * tracker counting held items, turning in for rewards and abandoning. They also cover the bulletin
 * board's daily tasks, area guards that need a weapon, tracker and panel visibility, and quest
 * objects that must keep their state when the town loads again. Progress is read from the player's
 * QuestList and from the save's progress flags. Reloads are done by traveling to the farm and
 * back, so any state that remains comes from the save.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Wish.Tests
{
    public class QuestTests : TownRig
    {
        /// <summary>
        /// The wheat quest's id, used both as its questLog key and as the progress flag checked
        /// after turn-in.
        /// </summary>
        const string Wheat = "WheatForMiraQuest";

        static QuestList QuestList => Player.Instance.QuestList;

        /// <summary>
        /// The tracker line's text, such as "Wheat 2/3", which the tests match with Contains.
        /// </summary>
        static string Tracked => QuestList.questLog[Wheat].questTrackingDescription.questName.text;

        /// <summary>
        /// Mira offers her quest (as on a day she rolls it) and the player takes it in dialogue.
        /// </summary>
        static void AcceptFromMira()
        {
            // Sets the flag, rolls the quest with the argument true, then checks that talking
            // opens on the quest offer.
            GameSave.Instance.SetProgressBoolCharacter("TalkedToMira");
            Mira.GenerateQuestAndCycle(true);
            Interact(Mira.transform);
            Assert.Equal("Could you bring me 3 wheat?", Shown());
            Choose("Sure!");
        }

        [Fact]
        public void AQuestTakenInDialogueIsLoggedTrackedCountsAndPaysOnTurnIn()
        {
            AcceptFromMira();
            Assert.Equal("Thank you so much!", Shown());
            Choose("See ya!");
            // Two seconds let the talk close; the quest is then in the log, on the start banner
            // and on the HUD tracker at 0/3.
            Engine.Run(2f);

            Assert.True(QuestList.HasQuest(Wheat));
            Assert.Equal("Wheat for Mira", UI("QuestStart").GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.True(QuestList.questLog[Wheat].questTrackingDescription.gameObject.activeSelf);
            Assert.Contains("Wheat 0/3", Tracked);

            // With two of three held, the tracker reads 2/3 after a step and the quest is not
            // complete; the third makes it complete and marks Mira for turn-in.
            Player.Instance.Inventory.AddItem(11000, 2);
            Engine.Step();
            Assert.Contains("Wheat 2/3", Tracked);
            Assert.False(QuestList.QuestComplete(Wheat));
            Player.Instance.Inventory.AddItem(11000, 1);
            Engine.Step();
            Assert.True(QuestList.QuestComplete(Wheat));
            Assert.Equal(Wheat, Mira.QuestToTurnIn);

            Interact(Mira.transform);
            Assert.Equal("Thank you for the wheat!", Shown());
            Choose("No problem.");
            // The reward popup follows the closing response and must be accepted to finish the
            // turn-in.
            Click(GameObject.Find("QuestRewards/RewardsPopup/AcceptRewards"));
            Engine.Run(2f);

            // 2 + 1 = 3 wheat were held and none remain, so the turn-in took all three; at least 2
            // of item 3044 came back, and the relationship ends at 2.
            Assert.False(QuestList.HasQuest(Wheat));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter(Wheat));
            Assert.False(Player.Instance.Inventory.HasEnough(11000, 1));
            Assert.True(Player.Instance.Inventory.HasEnough(3044, 2));
            Assert.Equal(2f, GameSave.Instance.CurrentSave.characterData.Relationships["Mira"]);
            Assert.Empty(QuestList.questLog);
        }

        [Fact]
        public void AbandoningFromThePanelDropsTheQuestAndCountsItDone()
        {
            AcceptFromMira();
            Choose("See ya!");
            Engine.Run(2f);

            // Q opens the quest panel, where each quest's abandon button is.
            Key(KeyCode.Q);
            Click(QuestList.questLog[Wheat].questPanel.abandonButton.gameObject);
            Engine.Step();

            // An abandoned quest leaves the log, but HasQuestOrCompletedQuest still counts it, and
            // Mira has nothing to turn in.
            Assert.False(QuestList.HasQuest(Wheat));
            Assert.True(QuestList.HasQuestOrCompletedQuest(Wheat));
            Assert.Empty(QuestList.questLog);
            Assert.Null(Mira.QuestToTurnIn);
        }

        [Fact]
        public void TheBoardOffersTheDaysTasksAndOneIsAcceptedAndCompleted()
        {
            GameObject board = GameObject.Find("BulletinBoard");
            Interact(board.transform);
            Transform ui = board.transform.Find("BulletinBoardUI");
            Assert.True(ui.gameObject.activeSelf);
            // The board lists the day's two tasks by name, and its icon shows that tasks are
            // ready.
            Assert.Equal("Bread Delivery", ui.Find("Task0/Name").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Practice Apples", ui.Find("Task1/Name").GetComponent<TextMeshProUGUI>().text);
            Assert.True(board.transform.Find("QuestIcons/QuestReady").gameObject.activeSelf);

            Click(ui.Find("Task0").gameObject);
            Assert.Equal("Bring Mira a bread.", ui.Find("TaskPopup/Description").GetComponent<TextMeshProUGUI>().text);
            // Accepting Task0 starts FireCrystalDeliveryQuest, the quest behind the task named
            // Bread Delivery, and records it under the slot's flag.
            Click(ui.Find("TaskPopup/AcceptTask").gameObject);

            Assert.True(QuestList.HasQuest("FireCrystalDeliveryQuest"));
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("AcceptedSunHavenTask0"));
            Assert.False(ui.Find("TaskPopup").gameObject.activeSelf);
            // The taken task stays listed, dimmed to alpha 0.66 and compared to two decimals.
            Assert.Equal(0.66f, ui.Find("Task0").GetComponent<CanvasGroup>().alpha, 2);
            Click(ui.Find("CloseBoard").gameObject);
            Assert.False(ui.gameObject.activeSelf);
            // One task of two was taken, so the board does not count as done.
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("OpenedBulletinBoard"));
            // A later day's draw offers neither the held task nor the same task twice.
            GameSave.Instance.SetProgressBoolCharacter("BulletinBoardCutscene2");
            BulletinBoardManager.Instance.GenerateDailyTasks(BulletinBoardType.SunHaven);
            // Slot 0 now gets the other task, and slot 1 is left without one.
            Assert.Equal("PracticeApplesQuest", GameSave.Instance.GetProgressStringCharacter("SunHavenTask0"));
            Assert.Equal("", GameSave.Instance.GetProgressStringCharacter("SunHavenTask1"));

            // Holding the delivered item is enough: talking to Mira goes straight to the reward
            // popup, with no dialogue choice.
            Player.Instance.Inventory.AddItem(3032, 1);
            Engine.Step();
            Interact(Mira.transform);
            Click(GameObject.Find("QuestRewards/RewardsPopup/AcceptRewards"));
            Engine.Step();

            // The rewards are item 3001 and 25 tickets in the world save, and the delivered item
            // is taken.
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("FireCrystalDeliveryQuest"));
            Assert.True(Player.Instance.Inventory.HasEnough(3001, 1));
            Assert.Equal(25, GameSave.Instance.CurrentWorld.tickets);
            Assert.False(Player.Instance.Inventory.HasEnough(3032, 1));
        }

        [Fact]
        public void TheWheatFieldGuardTurnsThePlayerBackUntilTheWeaponFlagIsSetOnLoad()
        {
            // Arrives 4 units east of the farm's west path, then steps onto the path so its portal
            // carries the player to Leftoffarm.
            Travel("2playerfarm", RanchScene.WestPath + new Vector2(4f, 0f));
            Player.Instance.transform.position = In("2playerfarm", RanchScene.WestPath);
            Engine.RunUntil(() => ScenePortalManager.ActiveSceneName == "Leftoffarm" && !GameManager.SceneTransitioning, 5f);
            Assert.Equal("Leftoffarm", ScenePortalManager.ActiveSceneName);
            // Two units west of the guard zone, so walking east runs into it and the guard pauses
            // the player.
            Player.Instance.transform.position = In("Leftoffarm", new Vector3(WheatFieldScene.ZonePosition.x - 2f, WheatFieldScene.ZonePosition.y, 0f));
            Engine.Step();

            Input.Press(KeyCode.D);
            Assert.True(Engine.RunUntil(() => Player.Instance.Paused, 3f));
            Input.Release(KeyCode.D);
            Engine.Run(3f);
            Assert.Equal("Sorry, you can't go there without a weapon.", Shown());
            // The player is set back at the reset spot, compared to whole units.
            Assert.Equal(In("Leftoffarm", WheatFieldScene.ResetSpot).x, Player.Instance.transform.position.x, 0);
            // The guard's line waits for a click on the box; the continue key does not skip it.
            Key(KeyCode.Space);
            Assert.True(Player.Instance.Paused);
            Click(DialogueController.Instance.transform.Find("DialogueBox").gameObject);
            Engine.Run(1f);
            Assert.False(Player.Instance.Paused);

            // After the flag is set, the area is left and entered again so it loads with the flag;
            // the stopping object is then gone.
            GameSave.Instance.SetProgressBoolCharacter("ObtainedWeapon");
            Travel("2playerfarm", Vector2.zero);
            Travel("Leftoffarm", WheatFieldScene.Entry);
            Assert.Null(GameObject.Find("StopPlayer"));
        }

        [Fact]
        public void TheBridgeSouthOfTheForestIsGuardedUntilTheFirstWeaponIsHeld()
        {
            Travel(ForestScene.Name, ForestScene.ForestArrival);
            // Leaves the forest through its ToBigBridge exit.
            ForestFixture.WalkInto("ToBigBridge");
            Assert.Equal("BigBridge", ScenePortalManager.ActiveSceneName);

            Input.Press(KeyCode.D);
            Assert.True(Engine.RunUntil(() => Player.Instance.Paused, 5f));
            Input.Release(KeyCode.D);
            Engine.Run(3f);
            Assert.Equal("Sorry, you can't go there without a weapon.", Shown());
            // The guard sends the player back to x 6, compared to whole units.
            Assert.Equal(6f, Player.Instance.transform.position.x, 0);
            Click(DialogueController.Instance.transform.Find("DialogueBox").gameObject);
            Engine.Run(1f);

            // The scythe is the first weapon held.
            ForestFixture.Hold(3000);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("ObtainedWeapon"));
            // With the weapon flag set, three seconds of walking east pass x 12 without a pause.
            Input.Press(KeyCode.D);
            Engine.Run(3f);
            Input.Release(KeyCode.D);
            Assert.False(Player.Instance.Paused);
            Assert.True(Player.Instance.transform.position.x > 12f);
        }

        [Fact]
        public void TheTrackerToggleHidesAndShowsTheTrackedLinesAndKeepsTheChoice()
        {
            QuestList.StartQuest("FireCrystalDeliveryQuest");
            GameObject lines = UI("QuestTrackingPanel");
            Assert.True(lines.activeInHierarchy);

            // Each click on the tracker button flips the lines and stores the choice in
            // QuestTrackerVisible; the Show control appears while the lines are hidden.
            Click(UI("QuestTracker"));
            Assert.False(lines.activeSelf);
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("QuestTrackerVisible"));
            Assert.True(UI("Show").activeSelf);

            Click(UI("QuestTracker"));
            Assert.True(lines.activeSelf);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("QuestTrackerVisible"));
        }

        [Fact]
        public void TheQuestsListShowsOnlyInThePanelQOpensAndTheTrackerLinesOnTheHud()
        {
            QuestList.StartQuest("FireCrystalDeliveryQuest");
            Engine.Step();
            QuestBundle quest = QuestList.questLog["FireCrystalDeliveryQuest"];
            // Only the tracker line shows until Q opens the panel, together with Relationships;
            // Escape hides the panel again.
            Assert.False(quest.questPanel.gameObject.activeInHierarchy);
            Assert.True(quest.questTrackingDescription.gameObject.activeInHierarchy);

            Key(KeyCode.Q);
            Assert.True(quest.questPanel.gameObject.activeInHierarchy);
            Assert.True(UI("Relationships").activeInHierarchy);

            Key(KeyCode.Escape);
            Assert.False(quest.questPanel.gameObject.activeInHierarchy);
            Assert.True(quest.questTrackingDescription.gameObject.activeInHierarchy);
        }

        [Fact]
        public void AFlowerSetInItsBedCountsForTheQuestAndStaysSetWhenTheTownLoadsAgain()
        {
            QuestList.StartQuest("PlantJunsFlowerQuest");
            Player.Instance.Inventory.AddItem(ItemID.JunsFlower, 1);
            // With the quest held, interacting with the bed plants the flower: it leaves the bag,
            // planted progress reaches 1 and the bed's graphic turns fully opaque.
            Interact(GameObject.Find("FlowerBed").transform);

            Assert.False(Player.Instance.Inventory.HasEnough(ItemID.JunsFlower, 1));
            Assert.Equal(1f, QuestList.GetQuest("PlantJunsFlowerQuest").GetProgress("planted"));
            Assert.Equal(1f, GameObject.Find("FlowerBed/Graphics").GetComponent<MeshRenderer>().material.GetColor("_Color").a);

            // After the town loads again, the bed stays opaque, and a second interaction leaves
            // the new flower in the bag.
            Travel("2playerfarm", Vector2.zero);
            Travel("Town9", Vector2.zero);
            Player.Instance.Inventory.AddItem(ItemID.JunsFlower, 1);
            Interact(GameObject.Find("FlowerBed").transform);
            Assert.True(Player.Instance.Inventory.HasEnough(ItemID.JunsFlower, 1));
            Assert.Equal(1f, GameObject.Find("FlowerBed/Graphics").GetComponent<MeshRenderer>().material.GetColor("_Color").a);
        }

        [Fact]
        public void ABrambleCutDownCountsForTheQuestAndStaysGoneWhenTheTownLoadsAgain()
        {
            QuestList.StartQuest("ClearTheBrambleQuest");
            Player.Instance.Inventory.AddItem(ItemDatabase.GetItemData(3000).GenerateItem(), 1, true);
            Transform bramble = GameObject.Find("Bramble").transform;
            Player.Instance.transform.position = bramble.position + new Vector3(-1f, 0f, 0f);
            Engine.Step();

            // The mouse points at the bramble's screen position and is held for up to 10 seconds
            // until its graphics turn off; it is released before the assert, so a miss does not
            // leave it pressed.
            Input.mousePosition = Camera.main.WorldToScreenPoint(bramble.position);
            Input.Press(KeyCode.Mouse0);
            bool cut = Engine.RunUntil(() => !bramble.Find("Graphics").gameObject.activeSelf, 10f);
            Input.Release(KeyCode.Mouse0);
            Assert.True(cut);
            Assert.Equal(1f, QuestList.GetQuest("ClearTheBrambleQuest").GetProgress("cleared"));

            // Once the town loads again, the graphics are gone and the collider is off, so the
            // bramble stays cut.
            Travel("2playerfarm", Vector2.zero);
            Travel("Town9", Vector2.zero);
            Assert.Null(GameObject.Find("Bramble/Graphics"));
            Assert.False(GameObject.Find("Bramble").GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void AHeldQuestIsNotStartedTwiceNorOfferedOnTheBoard()
        {
            QuestList.StartQuest("FireCrystalDeliveryQuest");
            // Starting a held quest a second time adds nothing, leaving one entry.
            QuestList.StartQuest("FireCrystalDeliveryQuest");
            Assert.Single(QuestList.questLog);

            GameObject board = GameObject.Find("BulletinBoard");
            Interact(board.transform);
            Click(board.transform.Find("BulletinBoardUI/Task0").gameObject);
            // The board still lists the held quest's task, but its accept button cannot be
            // pressed.
            Assert.False(board.transform.Find("BulletinBoardUI/TaskPopup/AcceptTask").GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }
}
