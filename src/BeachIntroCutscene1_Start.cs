/*
 * Runs the first part of the beach fishing intro. It hides every active Fish except the serialized
 * one and hands that list to BeachIntroCutscene2_End. It blocks fish spawning, fades, raises the
 * barrier and resets CaughtIntroFish. It then spawns Peter with a one-liner dialogue and places
 * the player beside him. Two dialogues follow, the first giving item 3400, and two help
 * notifications are sent. The Start handler on FishingRod.winMiniGame sets CaughtIntroFish to true
 * whenever the mini-game is won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Controls the "Intro" cutscene at the start of the beach, introducing the player to catching fish
    /// </summary>
    public class BeachIntroCutscene1_Start : Cutscene
    {
        /// <summary>
        /// The location where Peter will stand
        /// </summary>
        [SerializeField] private PathDescription peterLocation;
        /// <summary>
        /// Raised when the routine starts; nothing in this file lowers it.
        /// </summary>
        [SerializeField] private GameObject barrier;
        /// <summary>
        /// The one fish left active while every other Fish is hidden.
        /// </summary>
        [SerializeField] private Fish fish;
        private int rockBreakCount = 0;

        protected void Start()
        {
            // A static event is used, so every win of the fishing mini-game sets CaughtIntroFish
            // to true, not only wins during this cutscene.
            FishingRod.winMiniGame += () =>
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("CaughtIntroFish", true);
            };
        }


		/// <summary>
		/// Called when cutscene completes
		/// </summary>
		public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }

        /// <summary>
        /// Routine for running the cutscene
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
			// FindObjectsOfType returns only active objects, so fish already inactive are not
			// stored. The array is kept on the second part's fishSetDeactive field. Every fish
			// except the serialized one is then deactivated, with null entries skipped.
			var cutscene2 = FindObjectOfType<BeachIntroCutscene2_End>();
            cutscene2.fishSetDeactive = FindObjectsOfType<Fish>();
            foreach (var fishActual in cutscene2.fishSetDeactive)
            {
                if (fishActual != null && fishActual != fish)
                    fishActual.gameObject.SetActive(false);
            }

            WithinMultipartCutscene = true;
            // This static flag is set to false here and nothing in this file sets it back.
            FishSpawnManager.CanSpawnFish = false;
			ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, () =>
            {
                Continue();
            });

            barrier.SetActive(true);

            // The flag is reset before the fade finishes, so only a mini-game win after this point
            // makes it true again.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("CaughtIntroFish", false);

			yield return WaitForContinue();

			peterAI = NPCManager.Instance.InstantiateTemporaryNPC("Peter", peterLocation.location, "");
			peterAI.FacingDirection = Direction.West;
			peterAI.canInteract = true;
			peterAI.watchingPlayer = true;
            // The one-liner asset is assigned to _currentCycle before GetDialogueTree is called.
            peterAI._currentCycle = peterOneLiner;
            peterAI.GetDialogueTree();

            // The player stands two units west of Peter facing east, while Peter faces west toward
            // the player.
            Player.Instance.SetPosition(peterLocation.location + new Vector2(-2, 0));
			Player.Instance.facingDirection = Direction.East;

			yield return new WaitForSeconds(1f);

			DialogueController.Instance.SetDialogueBustVisuals(peterAI.Bust, peterAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "You must be the new arrival, huh? 'Hoy there, I'm Peter. Did you come here to cast a line? I'd be happy to join![]What's this? You haven't got a rod? Tell you what, I'll let you take one of my old fishing rods if you let me teach you how to use it. Here, give it a try."
                }
            },
                () =>
                {
                    // The rod is added in the dialogue callback, so it arrives just before the
                    // routine resumes.
                    Player.Instance.Inventory.AddItem(3400, 1, true);
                    Continue();
                },
                false
            );

            yield return WaitForContinue();

			// Both facings are set again after the first dialogue, before the second one is
			// pushed.
			peterAI.FacingDirection = Direction.West;
			Player.Instance.facingDirection = Direction.East;

			DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "First thing you want to do is cast your line. Then when you feel a fish bite, give a strong pull."
                }
            },
                () =>
                {
                    Continue();
                }
            );

            yield return WaitForContinue();

            // Ids 8 and 9 are sent together right before Complete.
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Use your fishing rod to catch the fish.", 8);
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Don't be fooled by small bites, wait until a large bite to real the fish in!", 9);
            Complete();

			yield break;
        }


        /// <summary>
        /// The npc we are instantiating
        /// </summary>
        private NPCAI peterAI;
        /// <summary>
        /// Assigned to Peter's _currentCycle when he is spawned.
        /// </summary>
        [SerializeField] private TextAsset peterOneLiner;
    }
}
