/*
 * Shows the task postits of one board type and tracks whether its UI is open. Initialize asks
 * BulletinBoardManager for the day's tasks, or the barracks task, and sets each postit and the
 * quest icon from the character's "Accepted…" flags. Interact opens the UI and EndInteract closes
 * it. When both tasks have been accepted, closing the board clears help notification 6 and records
 * "OpenedBulletinBoard".
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public class BulletinBoard : Entity, IInteractable, IInitializeOnSceneLoad
    {
        [SerializeField]
        private BulletinBoardType bulletinBoardType;

        [SerializeField]
        private GameObject ui;

        [SerializeField]
        private TaskPostit task1;

        [SerializeField]
        private TaskPostit task2;

        [SerializeField]
        private TaskPopup taskPopup;

        /// <summary>
        /// When false, interacting shows a "Coming Soon" dialogue instead of opening the board.
        /// </summary>
        [SerializeField]
        private bool inOrder;

        private NPCQuestIcons questIcons;

        /// <summary>
        /// Lets OpenUI and CloseUI act only on a change of state, so repeated calls do nothing.
        /// </summary>
        private bool uiOpen;

        /// <summary>
        /// Starts with the board and the popup hidden. A NPCQuestIcons child must exist, because
        /// Initialize uses questIcons without a check.
        /// </summary>
        protected override void Awake()
        {
            questIcons = GetComponentInChildren<NPCQuestIcons>();

            ui.SetActive(false);
            uiOpen = false;
            CloseTaskPopup();
        }


        public void Interact(int interactType)
        {
            OpenUI();
        }

        public void EndInteract(int interactType)
        {
            CloseUI();
        }


        public void Target()
        {
        }

        public void UnTarget()
        {
        }
        
        public Transform Transform { get { return transform; } }
        public InteractionInfo InteractionPoint => new InteractionInfo() { 
            transform = transform,
            interactionPoint = transform.position + new Vector3(4.6666665f, -0.005f, -0.005f) + new Vector3(0f, 0.70710677f, -0.70710677f),
            interactionText = new() { "Open" }
        };


        protected void OpenUI()
        {
            if (inOrder)
            {
                if (uiOpen)
                    return;

                ui.SetActive(true);
                uiOpen = true;
                CloseTaskPopup();
            }
            else
            {
                DialogueController.Instance.SetDefaultBox();
                DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new() { "Coming Soon" },
                }, () =>
                {
                    // The close callback goes through EndInteract to CloseUI, which returns at
                    // once because uiOpen is still false.
                    EndInteract(0);
                });
            }
        }

        public virtual void CloseUI()
        {
            if (!uiOpen)
                return;

            ui.SetActive(false);
            uiOpen = false;

            // Both accepted flags of this board type must be set; for example, with only
            // "AcceptedSunHavenTask0" set, nothing is recorded yet.
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Accepted" + bulletinBoardType + "Task0") && SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Accepted" + bulletinBoardType + "Task1"))
            {
                SingletonBehaviour<HelpNotification>.Instance.DisableNotification(6);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("OpenedBulletinBoard", true);
            }

            CloseTaskPopup();
        }

        public void Initialize()
        {
            switch (bulletinBoardType)
            {
                case BulletinBoardType.SunHaven:
                case BulletinBoardType.Withergate:
                case BulletinBoardType.Nelvari:

                    // These read whether each task has been accepted, and each postit is passed
                    // the negation, true while its task is not yet accepted.
                    bool task1Completed = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Accepted" + bulletinBoardType + "Task0");
                    bool task2Completed = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Accepted" + bulletinBoardType + "Task1");

                    if (task1)
                    {
                        // GetTask may generate and store this board's tasks when none are saved,
                        // which also clears both accepted flags for the board.
                        task1.SetupPostit(SingletonBehaviour<BulletinBoardManager>.Instance.GetTask(0, bulletinBoardType), this, !task1Completed, 0);
                    }
                    if (task2)
                    {
                        task2.SetupPostit(SingletonBehaviour<BulletinBoardManager>.Instance.GetTask(1, bulletinBoardType), this, !task2Completed, 1);
                    }

                    // The icon shows a quest while at least one of the two tasks is unaccepted.
                    if (!task1Completed || !task2Completed)
                    {
                        questIcons.QuestReady();
                    }
                    else
                    {
                        questIcons.NoQuest();
                    }

                    break;

                // The barracks board has one commission, keyed "BarracksCommission0", taken from
                // the weekly barracks pick; a type not listed here leaves the postits and icons
                // untouched.
                case BulletinBoardType.Barracks:

                    task1Completed = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("BarracksCommission" + 0);

                    if (task1)
                    {
                        task1.SetupPostit(SingletonBehaviour<BulletinBoardManager>.Instance.GetBarracksTask(), this, !task1Completed, 0);
                    }

                    if (!task1Completed)
                    {
                        questIcons.QuestReady();
                    }
                    else
                    {
                        questIcons.NoQuest();
                    }

                    break;
            }
        }

        public void OpenTaskPopup(QuestAsset quest,  int index)
        {
            taskPopup.gameObject.SetActive(true);
            taskPopup.SetupPostit(quest, this, index, bulletinBoardType);
        }

        public void CloseTaskPopup()
        {
            taskPopup.gameObject.SetActive(false);
        }

        public int Order => 3;
    }
}
