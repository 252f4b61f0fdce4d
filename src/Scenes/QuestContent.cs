using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The quest and dialogue content the jobs use, in its plainest form: quest assets and the
    /// NPC dialogue scripts (the script format DialogueTree.ParseTextAsset reads).
    /// </summary>
    public static class QuestContent
    {
        public const string NPCName = "Mira";

        /// <summary>
        /// Mira's daily dialogue: a greeting on two pages and two choices.
        /// </summary>
        public const string MiraCycle =
            "Dialogue::Hello! I'm Mira.[]I look after the town garden.\n" +
            "Option1::What grows here?\n" +
            "Option2::Nice to meet you.\n" +
            "Response1::Wheat, mostly. And apples!\n" +
            "Response2::Likewise!\n" +
            "End\n";

        /// <summary>
        /// The dialogue offering Mira's quest.
        /// </summary>
        public const string MiraWheatQuestDialogue =
            "Dialogue::Could you bring me 3 wheat?\n" +
            "Option1::Sure!//Quest none WheatForMiraQuest\n" +
            "Option2::Not now.\n" +
            "Response1::Thank you so much!\n" +
            "Response2::Maybe later then.\n" +
            "End\n";

        public const string MiraOneLiner = "Dialogue::The garden needs rain.\nEnd\n";

        public static List<QuestAsset> Quests()
        {
            return new List<QuestAsset>
            {
                Quest("WheatForMiraQuest", "Wheat for Mira", "Mira needs 3 wheat for her bread.", NPCName, "Thank you for the wheat!", new ItemInfo[] { Info(11000, 3) }, new ItemInfo[] { Info(3044, 2) }, Text("MiraWheatQuestDialogue", MiraWheatQuestDialogue)),
                // The two tasks the SunHaven board posts before its second cutscene.
                Quest("FireCrystalDeliveryQuest", "Bread Delivery", "Bring Mira a bread.", NPCName, "", new ItemInfo[] { Info(3032, 1) }, new ItemInfo[] { Info(3001, 1), Info(60002, 25) }, null),
                Quest("PracticeApplesQuest", "Practice Apples", "Bring Mira an apple.", NPCName, "", new ItemInfo[] { Info(3044, 1) }, new ItemInfo[] { Info(3001, 1) }, null),
                // The quest the plank letter starts, and the hungry monster's belly on the road north.
                Quest("PlankOrderQuest", "Plank Order", "Make planks at a crafting table.", "Lynn", "", new ItemInfo[0], new ItemInfo[0], null),
                Quest("ClearingTheRoad2Quest", "Feed the Monster", "Fill the hungry monster's belly.", NPCName, "", new ItemInfo[0], new ItemInfo[0], null),
                // The quest items of the areas: a flower to set in its bed, a bramble to cut down, a
                // sprout to water.
                Quest("PlantJunsFlowerQuest", "Jun's Flower", "Plant Jun's flower in the town's flower bed.", NPCName, "", new ItemInfo[0], new ItemInfo[0], null),
                Quest("ClearTheBrambleQuest", "Bramble Trouble", "Cut down the bramble on the garden path.", NPCName, "", new ItemInfo[0], new ItemInfo[0], null),
                Quest("WaterTheSproutQuest", "A Thirsty Sprout", "Water the wilted sprout on the farm.", NPCName, "", new ItemInfo[0], new ItemInfo[0], null),
                // The story quests the area quest managers read: Anne's farm lessons (the journey to
                // the Sun Dragon and the road north are StoryCutsceneScenes' story quests).
                Story("Intro1Quest", "Starting Out", "Plant and water your seeds.", "Anne", ("plant", "Plant seeds"), ("water", "Water seeds")),
                Story("Intro2Quest", "Meet the Town", "Walk to town.", "Anne"),
            };
        }

        /// <summary>
        /// A main story quest: no items asked or given, never abandoned; done once each step named
        /// has been counted once.
        /// </summary>
        private static QuestAsset Story(string name, string questName, string description, string npc, params (string progress, string line)[] steps)
        {
            QuestAsset quest = Quest(name, questName, description, npc, "", new ItemInfo[0], new ItemInfo[0], null);
            quest.questType = QuestType.Main;
            foreach ((string progress, string line) in steps)
            {
                quest.requiredProgress.Add(new QuestAsset.ProgressRequirement { progressName = progress, amount = 1f, description = line });
            }
            return quest;
        }

        public static TextAsset Text(string name, string text)
        {
            return new TextAsset(text) { name = name };
        }

        private static QuestAsset Quest(string name, string questName, string description, string npc, string endText, ItemInfo[] required, ItemInfo[] rewards, TextAsset dialogue)
        {
            QuestAsset quest = ScriptableObject.CreateInstance<QuestAsset>();
            quest.name = name;
            quest.questName = questName;
            quest.questDescription = description;
            quest.bulletinBoardDescription = description;
            quest.npcToTurnInTo = npc;
            quest.endTex = endText;
            quest.questType = QuestType.Normal;
            quest.requiredItems.AddRange(required);
            quest.guaranteeRewards.AddRange(rewards);
            quest.questDialogueText = dialogue;
            return quest;
        }

        private static ItemInfo Info(int id, int amount)
        {
            return new ItemInfo { item = ItemDatabase.GetItemData(id), amount = amount };
        }
    }
}
