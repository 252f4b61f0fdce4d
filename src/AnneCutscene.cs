/*
 * Scripted first meeting with Anne, run as a coroutine. SceneRoutine stops time, walks the player,
 * spawns a temporary Anne who walks in, runs a two-part dialogue that grants items and takes
 * money, walks her out and destroys her, then calls Complete. Each step that waits on a path or
 * dialogue hands the callback Continue and yields on WaitForContinue. Complete turns time back on
 * and sets the progress flags that the routine cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish {
    public class AnneCutscene : Cutscene
    {
        /// <summary>
        /// Walked by the player right after the camera shake; the coroutine does not wait for it to
        /// finish and moves on after a fixed 1.25 s.
        /// </summary>
        [SerializeField] List<PathDescription> _playerPath;
        /// <summary>
        /// Index 0 is used as Anne's spawn point, so this list must not be empty.
        /// </summary>
        [SerializeField] List<PathDescription> _anneEnterPath;
        /// <summary>
        /// Index 0 is used as the point Anne jumps to before leaving, so this list must not be
        /// empty.
        /// </summary>
        [SerializeField] List<PathDescription> _anneLeavePath;

        /// <summary>
        /// Temporary NPC created in SceneRoutine and reused for the leave path; it is destroyed
        /// through NPCManager by name, not through this reference.
        /// </summary>
        NPCAI anneAi;

        /// <summary>
        /// Re-enables time, which SceneRoutine turned off, and sets both progress flags to true
        /// whether or not they were already set.
        /// </summary>
        public override void Complete()
        {
            base.Complete();

            SingletonBehaviour<DayCycle>.Instance.IncrementTime = true;

            UIHandler.Instance.ShowAllUI(false);
            
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("LeftHouseFirstTime", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToAnne", true);
            FindObjectOfType<PlayerFarmQuestManager>().SendStartingNotifications();
        }

        protected override IEnumerator SceneRoutine()
        {
            SingletonBehaviour<DayCycle>.Instance.IncrementTime = false;
            Player.Instance.CameraController.ShakeCamera();
            
            // Held false while the scene runs and set back to true once the tools have been handed
            // over.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("LeftHouseFirstTime", false);

            yield return new WaitForSeconds(0.5f);

            Player.Instance.SetFullPath(_playerPath, 5, () => Player.Instance.facingDirection = Direction.South);
            yield return new WaitForSeconds(1.25f);


            anneAi = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Anne");
            // Placed on the first waypoint before pathing, so the walk starts from the path rather
            // than from wherever the NPC was spawned.
            anneAi.transform.position = _anneEnterPath[0].location;
            anneAi.SetFullPath(_anneEnterPath, () => {
                anneAi.FacingDirection = Direction.North; 
                Continue();
            }, 0);

            // Resumes only when the enter-path callback has turned Anne north and called Continue.
            yield return WaitForContinue();

            yield return new WaitForSeconds(1);
            
            DialogueController.Instance.SetDialogueBustVisuals(anneAi.Bust, anneAi.NPCName);
            // Both responses lead to the same onComplete, so the player's choice does not change
            // what happens.
            DialogueController.Instance.PushDialogue(
                new DialogueNode()
                {
                    dialogueText = new()
                        {"Knock knock! Look at you, up and at 'em already. You're really committed to this farming gig, huh? That's great, really great.[]Say, I can't help but notice that you don't have any tools. You can't have a farm without tools, right?[]Don't worry my friend, I happen to be Sun Haven's most distinguished merchant. I can get you all set up! What do you say?"},
                    responses = new()
                    {
                        {
                            1,
                            new Response {responseText = () => "Okay!"}
                        },
                        {
                            2,
                            new Response{ responseText = () => "I guess so?" }
                        }
                    }
                },
                onComplete: () =>
                {
                    // Grants five single items and one stack of 15, then resumes the coroutine.
                    Player.Instance.Inventory.AddItem(3000, 1, 0, true);
                    Player.Instance.Inventory.AddItem(3200, 1, 0, true);
                    Player.Instance.Inventory.AddItem(3500, 1, 0, true);
                    Player.Instance.Inventory.AddItem(3300, 1, 0, true);
                    Player.Instance.Inventory.AddItem(3100, 1, 0, true);
                    Player.Instance.Inventory.AddItem(12000, 15, 0, true);
                    Continue();
                });
            
            yield return WaitForContinue();
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("LeftHouseFirstTime", true);

            DialogueController.Instance.PushDialogue(
                new DialogueNode()
                {
                    dialogueText = new()
                    {
                        "That's the spirit! Here you go, one beginner's tool set."
                    }
                },
                Continue, true, true);
            
            yield return WaitForContinue();
            
            // The money is deducted after the second dialogue closes, with no check on the balance
            // in this code.
            Player.Instance.AddMoney(-200);
            
            // Anne is moved to the leave path's first waypoint rather than walking there from
            // where she stands.
            anneAi.transform.position = _anneLeavePath[0].location;
            anneAi.SetFullPath(_anneLeavePath, () => {
                anneAi.FacingDirection = Direction.South; 
                Continue();
            }, 0);
            yield return WaitForContinue();
            
            // Removed only after the leave-path callback has fired, then a 1.5 s pause before
            // Complete.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC("Anne");
            yield return new WaitForSeconds(1.5f);

            Complete();
        }
    }
}
