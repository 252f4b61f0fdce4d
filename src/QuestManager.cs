using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Holds every quest asset of the game and looks them up by asset name. It also hands the
    /// player's live quests to the quest items of the loaded scene so they show their saved state.
    /// </summary>
    public class QuestManager : SingletonBehaviour<QuestManager>, IInitializeOnSceneLoad
    {
        [SerializeField] private List<QuestAsset> quests = new List<QuestAsset>();

        private Dictionary<string, QuestAsset> _questsByName;

        /// <summary>
        /// The asset with this name, or null when there is none.
        /// </summary>
        public QuestAsset GetQuest(string questName)
        {
            if (_questsByName == null || _questsByName.Count != quests.Count)
            {
                _questsByName = new Dictionary<string, QuestAsset>();
                foreach (QuestAsset quest in quests)
                {
                    if (quest != null)
                    {
                        _questsByName[quest.name] = quest;
                    }
                }
            }

            if (questName == null)
            {
                return null;
            }
            return _questsByName.TryGetValue(questName, out QuestAsset asset) ? asset : null;
        }

        /// <summary>
        /// Every quest item in the scene whose quest the player holds loads that quest's progress.
        /// </summary>
        public void UpdateQuestItems()
        {
            QuestList questList = Player.Instance.QuestList;
            foreach (IQuestItem questItem in FindObjectsOfType<MonoBehaviour>().OfType<IQuestItem>())
            {
                if (questItem.Quest != null && questList.questLog.ContainsKey(questItem.Quest.name))
                {
                    questItem.LoadQuest(questList.GetQuest(questItem.Quest.name));
                }
            }
        }

        /// <summary>
        /// Runs after the scene's quest managers and completers, so items see the final quest
        /// state.
        /// </summary>
        public void Initialize()
        {
            UpdateQuestItems();
        }

        public int Order => 1002;
    }
}
