using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The fixed description of one quest: texts, who it is turned in to, what it asks for and
    /// what it gives. GenerateQuest makes the runtime Quest that holds the progress.
    /// </summary>
    [CreateAssetMenu(fileName = "Quest", menuName = "Quest")]
    public class QuestAsset : ScriptableObject
    {
        /// <summary>
        /// One progress counter the quest needs, e.g. "water" reaching 5.
        /// </summary>
        [Serializable]
        public class ProgressRequirement
        {
            public string progressName;
            public float amount = 1f;
            public string description;
        }

        [Header("Info")]
        public string questName;
        [TextArea(3, 10)] public string questDescription;
        [TextArea(3, 10)] public string bulletinBoardDescription;
        public string npcToTurnInTo;
        /// <summary>
        /// Shown by the turn-in NPC before the quest completes; empty completes at once.
        /// </summary>
        [TextArea(3, 10)] public string endTex;
        public QuestType questType;
        /// <summary>
        /// Orders quests of the same type in the quest log, highest first.
        /// </summary>
        public float importance;
        /// <summary>
        /// Nights before an unfinished quest is dropped; 0 never expires.
        /// </summary>
        public int daysToDo;
        /// <summary>
        /// The NPC dialogue that offers this quest.
        /// </summary>
        public TextAsset questDialogueText;

        [Header("Requirements to be offered")]
        public List<Progress> characterProgressRequirements = new List<Progress>();
        public List<Progress> worldProgressRequirements = new List<Progress>();

        [Header("Requirements to complete")]
        public List<ItemInfo> requiredItems = new List<ItemInfo>();
        public List<ProgressRequirement> requiredProgress = new List<ProgressRequirement>();

        [Header("Rewards")]
        public List<ItemInfo> guaranteeRewards = new List<ItemInfo>();
        /// <summary>
        /// The player keeps one of these.
        /// </summary>
        public List<ItemInfo> choiceRewards = new List<ItemInfo>();

        /// <summary>
        /// A runtime quest over the given progress dictionary, which it reads and writes in place.
        /// </summary>
        public Quest GenerateQuest(Dictionary<string, byte[]> meta)
        {
            return new Quest(this, meta);
        }
    }
}
