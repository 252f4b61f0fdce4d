using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A quest the player holds. Progress values are floats stored as bytes under a name; the
    /// dictionary is the same one kept in the save's QuestData, so changes are saved with it.
    /// </summary>
    public class Quest
    {
        public string name;
        public QuestAsset questAsset;
        public Dictionary<string, byte[]> progress;

        public Quest(QuestAsset questAsset, Dictionary<string, byte[]> progress)
        {
            this.questAsset = questAsset;
            name = questAsset.name;
            this.progress = progress ?? new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// The stored value, or 0 when the name is missing or holds no value.
        /// </summary>
        public float GetProgress(string progressName)
        {
            if (progress.TryGetValue(progressName, out byte[] value) && value != null && value.Length >= 4)
            {
                return BitConverter.ToSingle(value, 0);
            }
            return 0f;
        }

        public void SetProgress(string progressName, float value)
        {
            progress[progressName] = BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Records the day the quest was taken under "start"; spawners show the turn-in NPC from the
        /// next day on.
        /// </summary>
        public void StartQuest()
        {
            SetProgress("start", SingletonBehaviour<DayCycle>.Instance.Time.Day);
        }

        /// <summary>
        /// A loaded quest keeps its saved progress; only a missing "start" is filled in.
        /// </summary>
        public void StartQuestFromSave()
        {
            if (!progress.ContainsKey("start"))
            {
                StartQuest();
            }
        }

        /// <summary>
        /// True when every required progress counter has reached its amount and the player holds
        /// every required item. With a panel, its progress text is rewritten with one line per
        /// requirement, e.g. "Water crops 3/5".
        /// </summary>
        public bool CheckForCompletion(QuestPanel panel = null)
        {
            bool complete = true;
            StringBuilder text = new StringBuilder();

            foreach (QuestAsset.ProgressRequirement requirement in questAsset.requiredProgress)
            {
                float current = Math.Min(GetProgress(requirement.progressName), requirement.amount);
                if (current < requirement.amount)
                {
                    complete = false;
                }
                AppendLine(text, $"{requirement.description} {current}/{requirement.amount}");
            }

            foreach (ItemInfo itemInfo in questAsset.requiredItems)
            {
                int held = HeldUpTo(itemInfo.item.id, itemInfo.amount);
                if (held < itemInfo.amount)
                {
                    complete = false;
                }
                AppendLine(text, $"{itemInfo.item.FormattedName} {held}/{itemInfo.amount}");
            }

            if (panel != null)
            {
                panel.questProgress.text = text.ToString();
            }
            return complete;
        }

        /// <summary>
        /// Takes the required items, then hands out the rewards through the rewards popup and
        /// calls onAccept once it is closed. A quest without rewards calls onAccept at once.
        /// </summary>
        public void CompleteQuest(Player player, UnityAction onAccept)
        {
            foreach (ItemInfo itemInfo in questAsset.requiredItems)
            {
                player.Inventory.RemoveItem(itemInfo.item.id, itemInfo.amount);
            }

            if (questAsset.guaranteeRewards.Count <= 0 && questAsset.choiceRewards.Count <= 0)
            {
                onAccept?.Invoke();
                return;
            }

            QuestRewards questRewards = SingletonBehaviour<QuestRewards>.Instance;
            questRewards.EnableRewardsPopup();
            questRewards.SetRewards(questAsset.choiceRewards, questAsset.guaranteeRewards, onAccept);
        }

        /// <summary>
        /// How many of the item the player holds, counted up to the amount asked for.
        /// </summary>
        private static int HeldUpTo(int id, int amount)
        {
            int held = 0;
            while (held < amount && Player.Instance.Inventory.HasEnough(id, held + 1))
            {
                held++;
            }
            return held;
        }

        private static void AppendLine(StringBuilder text, string line)
        {
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(line);
        }
    }
}
