/*
 * Runs the opening step of the barracks combat training. After a black fade it places Roza and the
 * player, plays Roza's introduction, gives the player item 4000 and resets the dummy progress
 * values before completing. It sets WithinMultipartCutscene to true, and BarracksIntro4_End later
 * clears it. It sends help notification 3, which BarracksIntro2_Middle disables when it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Controls the first part of the barracks cutscene, introducing the player to sword combat
    /// </summary>
    public class BarracksIntro1_Start : Cutscene
    {
        /// <summary>
        /// The path that we will be moving Roza in
        /// </summary>
        [SerializeField] private List<PathDescription> nathanielPath;
        /// <summary>
        /// Raised at the start of every barracks part; among these parts only BarracksIntro4_End
        /// lowers it again.
        /// </summary>
        [SerializeField] private GameObject barrier;

        /// <summary>
        /// Routine for running the cutscene
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
            // The routine cannot go past the WaitForContinue below until this fade's callback
            // calls Continue, so Roza and the player are placed only after that callback fires.
            ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, () =>
            {
                Continue();
            });

            barrier.SetActive(true);
            
            yield return WaitForContinue();

            WithinMultipartCutscene = true;

            // Only the first entry of nathanielPath is read: it is Roza's spawn point and also the
            // anchor for the player, who is put two units below it (negative y).
            var npc = NPCManager.Instance.InstantiateTemporaryNPC("Roza", nathanielPath[0].location, "");
			npc.FacingDirection = Direction.South;
			// With interaction on and a one-line override, talking to Roza during the task repeats
			// the instruction.
			npc.canInteract = true;
            npc.OverrideDialogue(new DialogueNode { dialogueText = new List<string> { "Hit the dummy 5 times with your sword." } });

            Player.Instance.SetPosition(nathanielPath[0].location + new Vector2(0, -2));
			Player.Instance.facingDirection = Direction.North;

            yield return new WaitForSeconds(1f);
            

            DialogueController.Instance.SetDefaultBox("Roza");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Farmer! Do you have a minute?",
				    "I'm Roza, secondary command of the Sun Haven Corps. Sun Haven is safe, but monsters live just outside of town. It's my job to make sure you're prepared for that.[]Here, take this sword and step up to the dummy. Give it 5 good whacks so I can see your technique."
                }
            },
                () =>
                {
                    // The sword is added inside the dialogue callback, so the player receives it
                    // just before the routine is allowed to resume.
                    Player.Instance.Inventory.AddItem(4000, 1, true);
                    Continue();
                }
            );

            yield return WaitForContinue();

            // The counter and all three shared flags are reset so values from an earlier run
            // cannot count toward this task.
            SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter("HitDummy", 0);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3Times", false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3TimesAirborne", false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy5TimesCrossbow", false);
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Hit the dummy 5 times with your sword.", 3);
            Complete();

			yield break;
        }

        /// <summary>
        /// Called when cutscene completes
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }
    }
}
