/*
 * Runs the second barracks step, the jump-attack task. It clears notification 3 left by
 * BarracksIntro1_Start, raises the barrier, fades, spawns Roza again at the first nathanielPath
 * point with the player two units south, and plays her line. After the dialogue it zeroes
 * HitDummyAirborne, resets the three shared dummy flags and sends notification 4, which
 * BarracksIntro3_Crossbow disables. Unlike the first part it gives no item and does not touch
 * WithinMultipartCutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Controls the second part of the barracks cutscene, introducing the player to jump attacks
    /// </summary>
    public class BarracksIntro2_Middle : Cutscene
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
            // Id 3 is the sword-task notification sent by BarracksIntro1_Start.
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(3);

			barrier.SetActive(true);

			// Nothing after the WaitForContinue runs until this fade's callback calls Continue.
			ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, () =>
            {
                Continue();
            });

            yield return WaitForContinue();

            // Roza is created at the same point the first part used, and the player is placed two
            // units below her facing north.
            var npc = NPCManager.Instance.InstantiateTemporaryNPC("Roza", nathanielPath[0].location, "");
			npc.FacingDirection = Direction.South;
			npc.canInteract = true;
            // The override makes Roza repeat the jump task if the player talks to her mid-task.
            npc.OverrideDialogue(new DialogueNode { dialogueText = new List<string> { "Hit the dummy 3 times while jumping." } });

            Player.Instance.SetPosition(nathanielPath[0].location + new Vector2(0, -2));
			Player.Instance.facingDirection = Direction.North;

            yield return new WaitForSeconds(1f);

            DialogueController.Instance.SetDefaultBox("Roza");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
				    "Hey, not bad! It's not all about strength, though. Speed and agility can be just as important. Try landing 3 jump attacks for me."
                }
            },
                () =>
                {
                    // The callback only resumes the routine; no item is handed out at this step.
                    Continue();
                }
            );

            yield return WaitForContinue();

            // Only this step's airborne counter is zeroed, together with the three flags every
            // barracks part resets.
            SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter("HitDummyAirborne", 0);
			SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3Times", false);
			SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy3TimesAirborne", false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("HitDummy5TimesCrossbow", false);
            // Id 4 is the id BarracksIntro3_Crossbow disables at its start.
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Hit the dummy 3 times while jumping", 4);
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
