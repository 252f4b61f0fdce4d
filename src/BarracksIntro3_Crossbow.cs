/*
 * Runs the third barracks step, the crossbow task. It removes notification 4 from the jump step,
 * fades and raises the barrier, spawns Roza at the first nathanielPath point with the player two
 * units south, and plays her line. When the dialogue callback runs, it gives item 201 and resumes.
 * The routine then zeroes HitDummyCrossbow, resets the three shared flags, sends notification 5
 * for BarracksIntro4_End to clear, and completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Controls the third part of the barracks cutscene, introducing the player to the crossbow
    /// </summary>
    public class BarracksIntro3_Crossbow : Cutscene
    {
        /// <summary>
        /// The path that we will be moving Roza in
        /// </summary>
        [SerializeField] private List<PathDescription> nathanielPath;
        [SerializeField] private GameObject barrier;

        /// <summary>
        /// Routine for running the cutscene
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
            // Id 4 is the jump-attack notification sent by BarracksIntro2_Middle.
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(4);

            ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, () =>
            {
                Continue();
            });

            // The barrier is raised right after the fade is started; the routine still waits for
            // the fade callback before spawning Roza.
            barrier.SetActive(true);

			yield return WaitForContinue();

            var npc = NPCManager.Instance.InstantiateTemporaryNPC("Roza", nathanielPath[0].location, "");
			npc.FacingDirection = Direction.South;
			npc.canInteract = true;
            // The override repeats the crossbow instruction if the player talks to Roza mid-task.
            npc.OverrideDialogue(new DialogueNode { dialogueText = new List<string> { "Hit the dummy 5 times with your crossbow." } });

            Player.Instance.SetPosition(nathanielPath[0].location + new Vector2(0, -2));
			Player.Instance.facingDirection = Direction.North;

            yield return new WaitForSeconds(1f);

			DialogueController.Instance.SetDefaultBox("Roza");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "You're a natural with that thing! But I wonder, how good are you at a distance? Try shooting the dummy 5 times with this crossbow."
                }
            },
                () =>
                {
                    // Item 201 is added in the callback; BarracksIntro4_End removes one of it and
                    // lists it again among its rewards.
                    Player.Instance.Inventory.AddItem(201, 1, true);
                    Continue();
                }
            );

            yield return WaitForContinue();

            // Only the crossbow counter is zeroed here, along with the three flags shared by every
            // barracks part.
            SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter("HitDummyCrossbow", 0);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3Times", false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3TimesAirborne", false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy5TimesCrossbow", false);
            // Id 5 is the id BarracksIntro4_End disables when it starts.
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Hit the dummy 5 times with your crossbow", 5);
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
