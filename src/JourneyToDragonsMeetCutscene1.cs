/*
 * Takes the player to DragonsMeet with Lucia, who says one line and is then left there with a
 * replacement line. A temporary Lucia is made in the current scene, then the scene changes and a
 * second Lucia is created beside the player's arrival point. The routine waits for the scene
 * change's Continue, shows her speech, and ends in Complete, which restores the UI, sets a
 * progress flag and overrides her dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class JourneyToDragonsMeetCutscene1 : Cutscene
    {
        /// <summary>
        /// Holds whichever temporary Lucia was created last; the scene-change lambda replaces the
        /// first one.
        /// </summary>
        NPCAI luciaAI;
        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI(false, true);
            luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(421.2083f, 314.0143f, 0f), "");
            luciaAI.FacingDirection = Direction.South;

            // The first lambda calls Continue to release the wait below; the later lambda places
            // the player and a new Lucia in DragonsMeet.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(114, 87.85802f), "DragonsMeet", () => {
                Continue();
            }, null,
            () =>
            {
                Player.Instance.facingDirection = Direction.East;
                luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(116, 87.85802f, 0f), "");
                luciaAI.FacingDirection = Direction.West;
                luciaAI.Scene = "DragonsMeet";

            }, true, 1f);

            yield return WaitForContinue();

            // Uses the current Lucia's bust and name for the dialogue box.
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName, false);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string> {
                    "This is it, Elios is just ahead. I'm afraid I can't go with you - it has to be entirely your own choice. Good luck, XX! I'll be here when you're done."
                }
            },
            () =>
            {
                Continue();
            }, true);

            yield return WaitForContinue();

            Complete();
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("journeyToDragonsMeetCutscene1", true);

            // After the cutscene, talking to Lucia gives only this line.
            luciaAI.OverrideDialogue( 
                new DialogueNode
                {
                    dialogueText = new List<string> {
                        "Go speak with Elios."
                    }
                }
            );
        }
    }
}
