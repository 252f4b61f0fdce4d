/*
 * Shows one quest as a clickable note on a bulletin board. SetupPostit hides the note when there
 * is no quest. Otherwise it dims and locks an inactive note, fills in the name, turn-in NPC and
 * merged reward icons, and stores the quest, board and slot index. A click on an interactable note
 * passes them to the board's OpenTaskPopup, and hovering tints the note's Image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Wish
{
    public class TaskPostit : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private TextMeshProUGUI questNameTMP;
        [SerializeField]
        private TextMeshProUGUI questReceiverTMP;
        [SerializeField]
        private TextMeshProUGUI questPointsTMP;
        [SerializeField]
        private TextMeshProUGUI coinsTMP;
        [SerializeField]
        private Transform rewardsTMP;
        [SerializeField]
        private List<ItemImage> rewardIcons;
        
        private BulletinBoard bulletinBoard;
        private QuestAsset quest;
        private int index;

        public void SetupPostit(QuestAsset quest, BulletinBoard bulletinBoard, bool active, int taskIndex)
        {   
            // A null quest hides the note and leaves the stored quest, board and index unchanged.
            if (quest == null)
            {
                gameObject.SetActive(false);
                return;
            } 
            else
            {
                gameObject.SetActive(true);
            }

            canvasGroup.interactable = active;
            // Inactive notes are locked and drawn at 0.66 alpha.
            canvasGroup.alpha = active ? 1 : 0.66f;
            questNameTMP.text = quest.questName;
            questReceiverTMP.text = quest.npcToTurnInTo;
            index = taskIndex;

            foreach (var rewardIcon in rewardIcons)
            {
                rewardIcon.gameObject.SetActive(false);
            }
            // Same merge as in TaskPopup: choice rewards join only if their item id is new.
            // rewardIcons must be at least as long as the merged list.
            List<ItemInfo> rewards = new List<ItemInfo>(quest.guaranteeRewards);
            foreach (ItemInfo questChoiceReward in quest.choiceRewards)
            {
                if (!rewards.Any(x => x.item.id == questChoiceReward.item.id))
                {
                    rewards.Add(questChoiceReward);
                }
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                ItemInfo item = rewards[i];
                var rewardIcon = rewardIcons[i];
                rewardIcon.gameObject.SetActive(true);
                rewardIcon.Initialize(item.item.GenerateItem());
                rewardIcon.SetAmount("", item.amount);
            }
            
            this.quest = quest;
            this.bulletinBoard = bulletinBoard;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The interactable flag set from active in SetupPostit also gates clicks.
            if (canvasGroup.interactable)
            {
                bulletinBoard.OpenTaskPopup(quest, index);
            }
        }

        /// <summary>
        /// Needs an Image on the same GameObject. Entering tints it yellow, and exiting restores
        /// white.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData) => GetComponent<Image>().color = new Color(1, 1, 0, 1);
        
        public void OnPointerExit(PointerEventData eventData) => GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }
}
