/*
 * Fills a bulletin-board quest detail popup and handles accepting the quest. SetupPostit writes
 * the quest texts, the turn-in NPC portrait and the merged reward icons. It also decides whether
 * the accept button is usable and stores the quest, board and slot index. AcceptQuest and
 * ClosePopup later rely on those stored values. AcceptQuest starts the quest, records a per-slot
 * progress flag, then closes and re-initializes the board so it redraws.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Wish
{
    public class TaskPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI questNameTMP;
        [SerializeField]
        private TextMeshProUGUI questDecriptionTMP;
        [SerializeField]
        private Image npcImage;
        [SerializeField]
        private TextMeshProUGUI questReceiverTMP;
        [SerializeField]
        private UnityEngine.UI.Button button;
        [SerializeField]
        private List<ItemImage> itemIcons;
        [SerializeField]
        private Transform rewardsTMP;
        
        private BulletinBoard bulletinBoard;
        private QuestAsset quest;
        /// <summary>
        /// Board slot number, used as part of the progress keys.
        /// </summary>
        private int index;
        private BulletinBoardType boardType;

        public void SetupPostit(QuestAsset quest, BulletinBoard bulletinBoard, int taskIndex, BulletinBoardType boardType)
        {   
            questNameTMP.text = quest.questName;
            questDecriptionTMP.text = quest.bulletinBoardDescription;
            questReceiverTMP.text = quest.npcToTurnInTo;
            index = taskIndex;
            this.boardType = boardType;

            foreach (var itemIcon in itemIcons)
            {
                itemIcon.gameObject.SetActive(false);
            }

            // The portrait is looked up by the turn-in NPC name. The image is disabled when no
            // sprite is registered under that name.
            if (SingletonBehaviour<NPCManager>.Instance.npcImages.TryGetValue(quest.npcToTurnInTo, out Sprite icon))
            {
                npcImage.enabled = true;
                npcImage.sprite = icon;
                npcImage.SetNativeSize();
            }
            else
            {
                npcImage.enabled = false;
            }

            // Choice rewards are added only when their item id is not yet present. Guaranteed [A
            // x2] with choices [A x5, B x1] gives [A x2, B x1].
            List<ItemInfo> rewards = new List<ItemInfo>(quest.guaranteeRewards);
            foreach (ItemInfo questChoiceReward in quest.choiceRewards)
            {
                if (!rewards.Any(x => x.item.id == questChoiceReward.item.id))
                {
                    rewards.Add(questChoiceReward);
                }
            }
            // itemIcons must have at least as many entries as merged rewards, or indexing past its
            // end throws.
            for (int i = 0; i < rewards.Count; i++)
            {
                ItemInfo item = rewards[i];
                var itemIcon = itemIcons[i];
                itemIcon.gameObject.SetActive(true);
                itemIcon.Initialize(item.item.GenerateItem());
                itemIcon.SetAmount("", item.amount);
            }

            // The button is usable only if the quest is not held and the slot flag is unset. For a
            // SunHaven board at slot 2, the key is "AcceptedSunHavenTask2".
            button.interactable = !Player.Instance.QuestList.HasQuest(quest.name) && !SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Accepted" + boardType + "Task" + index);

            this.quest = quest;
            this.bulletinBoard = bulletinBoard;
        }

        public void AcceptQuest()
        {
            Player.Instance.QuestList.StartQuest(quest);
            switch (boardType)
            {
                case BulletinBoardType.SunHaven:
                    // Writes the same key that SetupPostit reads for the button state.
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Accepted" + boardType + "Task" + index, true);
                    break;
                case BulletinBoardType.Barracks:
                    // Barracks boards record "BarracksCommission" plus the slot index instead.
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("BarracksCommission" + index, true);
                    break;
                default:
                    break;
            }
            bulletinBoard.CloseTaskPopup();
            // Re-initializing after closing makes the board rebuild its notes from the newly
            // recorded state.
            bulletinBoard.Initialize();
        }

        public void ClosePopup()
        {
            bulletinBoard.CloseTaskPopup();
        }
    }
}
