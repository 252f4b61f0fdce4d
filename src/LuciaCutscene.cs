/*
 * Plays the opening scripted scene. It stops the clock at an evening hour, hides the HUD, spawns
 * temporary Lucia and Nathaniel NPCs, runs a chain of dialogue lines, walks the cast along
 * serialized paths, moves the player and Lucia into the 2playerfarm scene, and ends by lighting
 * the player and prompting house placement. SceneRoutine advances one step at a time: each yield
 * on WaitForContinue is paired with a dialogue, path or scene-change callback that calls Continue.
 * Complete reverses the clock and UI changes and removes Nathaniel, while Skip removes Lucia.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Random = System.Random;
using DG.Tweening;
using DG.Tweening.Core;
using QFSW.QC;

namespace Wish
{
    public class LuciaCutscene : Cutscene
    {
        /// <summary>
        /// Waypoint lists whose element 0 is used as each character's starting spot, so all three
        /// must hold at least one entry before SceneRoutine runs.
        /// </summary>
        [SerializeField] private List<PathDescription> _playerPath;
        [SerializeField] private List<PathDescription> _luciaPath;
        [SerializeField] private List<PathDescription> _nathanielPath;

        /// <summary>
        /// Assigned by SceneRoutine and read by Complete and Skip, so both of those expect the
        /// routine to have already spawned the NPCs.
        /// </summary>
        private NPCAI luciaAI;
        private NPCAI nathanielAI;

        /// <summary>
        /// Reverses SceneRoutine's setup: time advances again, the UI returns, and Lucia goes back
        /// to watching the player. Only Nathaniel is destroyed, so Lucia stays in the farm scene
        /// with her overridden line.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            SingletonBehaviour<DayCycle>.Instance.IncrementTime = true;
            UIHandler.Instance.ShowAllUI(false);
            luciaAI.watchingPlayer = true;

            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(nathanielAI);
        }

        /// <summary>
        /// After the base skip handling, destroys the temporary Lucia spawned by SceneRoutine.
        /// </summary>
        protected override void Skip()
        {
            base.Skip();
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(luciaAI);
        }

        protected override IEnumerator SceneRoutine()
        {
            // Sets the clock to 21:00 on a fixed in-game date and stops it from advancing, so the
            // evening setting holds for the whole scene until Complete turns IncrementTime back
            // on.
            SingletonBehaviour<DayCycle>.Instance.Time = new System.DateTime(1, 2, 1, 21, 0, 0, System.DateTimeKind.Utc);
            SingletonBehaviour<DayCycle>.Instance.IncrementTime = false;
            UIHandler.Instance.HideAllUI(true, true);

            luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia");
            nathanielAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Nathaniel");

            // Both NPCs face East and the player faces West, so everyone starts at the first
            // waypoint of their path, facing each other.
            nathanielAI.transform.position = _nathanielPath[0].location;
            luciaAI.transform.position = _luciaPath[0].location;
            nathanielAI.FacingDirection = Direction.East;
            luciaAI.FacingDirection = Direction.East;
            Player.Instance.SetPosition(_playerPath[0].location);
            Player.Instance.facingDirection = Direction.West;

            // 0 - Begin dialogue with Lucia and Nathaniel
            yield return new WaitForSeconds(1f);

            // The speaker's bust is set before each line is pushed. Passing Continue as the close
            // callback is what lets the following WaitForContinue resume.
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "There you are! I was beginning to worry. I'm the Archmage of Sun Haven, but I don't care too much for that title - just call me Lucia. Let me be the first to welcome you to Sun Haven![]Wait, the wagon driver already said that? Dang it, that man always gets the first greetings... Well, whatever. Here, meet the captain in charge of the soldier in Sun Haven."
            }
            }, Continue);

            yield return WaitForContinue();
            DialogueController.Instance.SetDialogueBustVisuals(nathanielAI.Bust, nathanielAI.NPCName);

            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "It's Nathaniel, and I'm glad to meet you. You came at a good time, traveler. Sun Haven's never been safer.[]I mean time of year. It's pretty late in the evening, actually."
            }
            }, Continue);

            yield return WaitForContinue();
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);

            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "XX, I want you to come to us if you have any trouble settling in. Just think of us as your North Stars."
            }
            }, Continue);

            yield return WaitForContinue();
            DialogueController.Instance.SetDialogueBustVisuals(nathanielAI.Bust, nathanielAI.NPCName);

            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "Wait, can there be two North Stars?"
            }
            }, Continue);

            yield return WaitForContinue();
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);

            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "In this case, yes. Anyway, XX, follow me to your new home!"
            }
            }, Continue);

            yield return WaitForContinue();
            DialogueController.Instance.SetDialogueBustVisuals(nathanielAI.Bust, nathanielAI.NPCName);

            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "You can take it from here, Lucia. Nice meeting you, and I'll see you around town, neighbor!"
            }
            }, Continue);

            //Nathaniel leaves
            yield return WaitForContinue();
            // Nathaniel walks his whole path, and his callback turns Lucia East again when he
            // finishes. The routine does not wait for him, only for the one-second pause.
            nathanielAI.SetFullPath(_nathanielPath, () => luciaAI.FacingDirection = Direction.East, 0f);
            yield return new WaitForSeconds(1f);

            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "Shall we?"
            }
            }, Continue);

            yield return WaitForContinue();
            // Lucia starts her path at once and the player's path starts 2.75 seconds later, so
            // the player trails behind her. Passing false keeps that delay subject to Unity's time
            // scale.
            DOVirtual.DelayedCall(2.75f, () =>
            {
                Player.Instance.SetFullPath(_playerPath, 2.1f);
            }, false);

            // The routine resumes only when Lucia reaches the end of her path and turns South.
            luciaAI.SetFullPath(_luciaPath, () =>
            {
                luciaAI.FacingDirection = Direction.South;
                Continue();
            }, 0f);

            yield return WaitForContinue();
            // 2 - Lucia Warps you to your home
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(355.9167f, 124.1562f), "2playerfarm", () =>
            {
                // This is the scene-change callback that calls Continue. It reapplies the facing
                // directions so the next dialogue starts with Lucia and the player facing each
                // other.
                luciaAI.FacingDirection = Direction.East;
                Player.Instance.facingDirection = Direction.West;
                Continue();
            }, null, () =>
            {
                // Stops the player's path, which may still be running. Lucia is placed at x
                // 353.9167, two units west of the player's target of 355.9167 on the same y, so
                // facing East and West puts them face to face.
                Player.Instance.StopPath();

                luciaAI.transform.position = new Vector2(353.9167f, 124.1562f);
                luciaAI.Scene = "2playerfarm";
                luciaAI.FacingDirection = Direction.East;
                Player.Instance.facingDirection = Direction.West;
                // Replaces Lucia's normal talk with a single placement reminder, shown when the
                // player speaks to her after the scene.
                luciaAI.OverrideDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>
                {
                    "Go and place your farm somewhere."
                }
                });
            }, true);

            yield return WaitForContinue();
            // 3 - End Cutscene
            DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "Here we are, home sweet home! Now we just need to set up your cabin. Go ahead, choose a spot! And don't worry about the weeds, I can get those out of the way for you.[]Here, let me give you a little light to work by."
            }
            }, () =>
            {
                // Item 10100 is given only while the world's PlacedHouse flag is false, so a
                // replay after a house exists grants nothing. Continue runs in both cases.
                if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("PlacedHouse"))
                {
                    Player.Instance.Inventory.AddItem(10100, 1, 1, true);
                }

                Continue();
            });

            yield return WaitForContinue();
            // Plays an animation state on Lucia facing South, then waits a second before the light
            // appears.
            luciaAI.SetAnimationStateFromTester(10, Direction.South);
            yield return new WaitForSeconds(1f);

            // Find looks for a child named Point Light on the player, and the following calls
            // throw if it is absent. The light is switched on at 0.1 before SetIntensityOverTime
            // receives 0.9.
            Transform my_Light = Player.Instance.transform.Find("Point Light");
            my_Light.gameObject.SetActive(true);
            my_Light.GetComponent<LightFlicker>().SetIntensity(0.1f);
            my_Light.GetComponent<LightFlicker>().SetIntensityOverTime(0.9f);

            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Place your house anywhere!", 2);
            // Complete is called directly rather than from a callback, so time and UI are restored
            // right after the prompt.
            Complete();
        }
    }

}
