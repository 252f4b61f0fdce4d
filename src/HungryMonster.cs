/*
 * Runs a chest-like container that players feed. Interacting shows a random quip, then opens the
 * container UI with the player's inventory beside the monster's selling inventory. When the
 * interaction ends, the monster counts as full if every selling slot is full or its world progress
 * flag is already set. A full monster sets the flag, advances the north-town quest chain and hides
 * itself; otherwise the flag is cleared. SetMeta and ReceiveNewMeta check the world flag again
 * whenever metadata is loaded or received, so a monster fed elsewhere also disappears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using QFSW.QC;
using ZeroFormatter;

namespace Wish
{
    public class HungryMonster : Chest, IInteractable
    {
        public Progress progressTokenWhenFull;

        private static readonly List<string> responses = new List<string>()
        {
            "Gosh, this is one hungry boyo.",
            "Wow, this is one handsome fella.",
            "Wow, so handsome.",
            "Wow, so majestic.",
            "Jeez, this is one hungry boyo.",
            "Jeez, this is one chonky lad",
            "Looks like grandma's home cookin' went too far.",
        };
        
        protected override void Awake()
        {
            base.Awake();
            ui.SetActive(false);
        }

        public override void Interact(int interactType)
        {
            // Re-entry guard: while interacting is true, a second Interact does nothing.
            if (interacting)
                return;
            interacting = true;
        
            DialogueController.Instance.SetDefaultBox("");
            // Opening the UI sits inside the lambda passed here, so it runs only when the dialogue
            // controller invokes that callback, not at the moment the quip is pushed.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>() { responses[Random.Range(0, responses.Count)] },
            }, () => {
                // data.inUse marks the container as occupied. SaveMeta and SendNewMeta below store
                // and broadcast it, so another player who interacts meanwhile gets the error sound
                // and notification branch.
                if(!data.inUse) {
                    data.inUse = true;
                    if(Player.Instance.QuestList.HasQuest("ClearingTheRoad1Quest")) {
                        Player.Instance.QuestList.CompleteQuest("ClearingTheRoad1Quest");
                        Player.Instance.QuestList.StartQuest("ClearingTheRoad2Quest");
                    }
                    // The inventory is saved first and then reloaded from the saved character
                    // items, so the displayed player inventory matches the save before the icon
                    // events are set up.
                    GameSave.Instance.SavePlayerInventory();
                    playerInventory.LoadInventory(GameSave.Instance.CurrentSave.characterData.Items);
                    SetupIconEvent();
                    UIHandler.Instance.OpenUI(ui, ui.transform.parent);
                    // The static ItemIcon inventories point at the player and this monster, so
                    // item moves go between those two inventories.
                    ItemIcon.PrimaryInventory = playerInventory;
                    ItemIcon.ExternalInventory = sellingInventory;
                    SaveMeta();
                    SendNewMeta(meta);
                }
                else {
                    AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f, 0);
                    NotificationStack.Instance.SendNotification("Someone is already using this.");
                }
            }, true);
        }

        public override void EndInteract(int interactType)
        {
            base.EndInteract(interactType);
            // Fullness is evaluated after the base end-interaction has run, so it sees the final
            // contents of the selling inventory.
            UpdateFullness();
        }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6, -5f / 1000, -5f / 1000) + new Vector3(0, 0.5f*Mathf.Sqrt(2), -0.5f*Mathf.Sqrt(2)),
                    interactionText = new List<string>() { "Snaccoon" }
                };
            }
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            if(CheckForProgress()) {
                MonsterFull();
            }
        }

        public override void ReceiveNewMeta(byte[] newMeta) {
            base.ReceiveNewMeta(newMeta);
            if(CheckForProgress()) {
                MonsterFull();
            }
        }

        public void UpdateFullness() {
            // Either condition is enough to count as full. Only the hungry path clears the flag,
            // so a monster becomes hungry again only when its slots aren't all full and the flag
            // is unset.
            if(CheckIfMonsterFull() || CheckForProgress()) {
                MonsterFull();
                return;
            }

            MonsterHungry();

        }

        //Returns true if monster currently has a full inventory of items
        private bool CheckIfMonsterFull() {
            // An empty selling inventory skips the loop and returns true, so it counts as full.
            foreach(SlotItemData slot in sellingInventory.Items) {
                if(!sellingInventory.IsSlotFull(slot.slotNumber)) return false;
            }
            return true;
        }

        private bool CheckForProgress() {
            if(GameSave.Instance.GetProgressBoolWorld(progressTokenWhenFull.progressID)) return true;
            return false;
        }

        //Sets progress token and removes monster from scene.
        private void MonsterFull() {
            Debug.Log("Monster is full");
            if(!GameSave.Instance.GetProgressBoolWorld(progressTokenWhenFull.progressID)) {
                GameSave.Instance.SetProgressBoolWorld(progressTokenWhenFull.progressID, true);
            }
            // Only the NorthTownMonster token drives quests: whichever ClearingTheRoad quest the
            // player holds is completed, and JourneyToWithergate1Quest is started.
            if(progressTokenWhenFull.progressID == "NorthTownMonster") {
                if(Player.Instance.QuestList.HasQuest("ClearingTheRoad1Quest")) {
                    Player.Instance.QuestList.CompleteQuest("ClearingTheRoad1Quest");
                    Player.Instance.QuestList.StartQuest("JourneyToWithergate1Quest");
                }
                if(Player.Instance.QuestList.HasQuest("ClearingTheRoad2Quest")) {
                    Player.Instance.QuestList.CompleteQuest("ClearingTheRoad2Quest");
                    Player.Instance.QuestList.StartQuest("JourneyToWithergate1Quest");
                }

            }
            // Deactivating hides the monster. Because SetMeta and ReceiveNewMeta also reach this
            // method when the flag is set, a fed monster stays hidden after loading.
            gameObject.SetActive(false);
        }

        //Clears the progress token if it is set.
        private void MonsterHungry() {
            Debug.Log("Monster is hungry");
            if(GameSave.Instance.GetProgressBoolWorld(progressTokenWhenFull.progressID)) {
                GameSave.Instance.SetProgressBoolWorld(progressTokenWhenFull.progressID, false);
            }
        }


    }
}
