/*
 * Plays the arrival scene in which a temporary Lucia walks to the player, talks, and hands over
 * starting items before the player places a house. Lucia is spawned at the start of the routine
 * and destroyed in Complete, so Complete relies on SceneRoutine having created her first. Both
 * Lucia's path and the first dialogue report through Continue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class GuardForestCutscene : Cutscene
    {
        [SerializeField] private List<PathDescription> _playerPath;
        [SerializeField] private List<PathDescription> _luciaPath;

        private NPCAI luciaAI;

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            Destroy(luciaAI.gameObject);
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI(true, true);
            luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia");
            luciaAI.transform.position = _luciaPath[0].location;
            luciaAI.SetFullPath(_luciaPath, (() =>
            {
                luciaAI.FacingDirection = Direction.East;
                Continue();
            }));
            Player.Instance.SetPosition(_playerPath[0].location);
            // The player's path has no callback, so only Lucia's arrival and the dialogue drive
            // the waits below.
            Player.Instance.SetFullPath(_playerPath, 2.5f);
            
            yield return new WaitForSeconds(1f);
            
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "Hey, there you are! I was beginning to worry. I'm the Archmage of Sun Haven, but I don't care too much for that title - just call me Lucia. Let me be the first to welcome you to Sun Haven! Wait, did the Wagon Driver already do that? Darn him, he always gets the first welcome... Anyway, follow me to your new home!",
                    "We've been trying to find someone to take care of this farm for a while now, so I was really excited to get your letter. I've got everything prepared for you, XX. Your land is a little rough, but that doesn't make it any less yours. It takes a lot of courage to spend your life savings on a big piece of land like this. Right off the bat, I'm impressed with you, XX!"
                }
            }, Continue, true, false);
            // Two waits: one for the Continue from Lucia reaching the end of her path, one for the
            // first dialogue closing; she turns east only once her path finishes.
            yield return WaitForContinue();
            yield return WaitForContinue();
            
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "Here we are, home sweet home! Now we just need to set up your cabin. Go ahead, choose a spot! And don't worry about the weeds and rocks, I can get those out of the way for you. Let me give you a little light to work by."
                }
            }, (() =>
            {
                // The inventory is emptied before the two starting items are added, so anything
                // the player held is lost; Continue is called only after the items are in place.
                Player.Instance.Inventory.ClearInventory();
                Player.Instance.Inventory.AddItem(3000, 1, 0, true);
                Player.Instance.Inventory.AddItem(10100, 1, 1, true);
                Continue();
            }), true, false);
            yield return WaitForContinue();

            // The notification goes out just before Complete restores the UI and destroys Lucia.
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Place your house anywhere!", 2);

            Complete();
        }
    }
}
