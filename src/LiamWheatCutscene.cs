/*
 * Reacts when the player cuts Liam's wheat. A static event from LiamWheat calls Begin if
 * CheckProgress allows it, and SceneRoutine chooses one of two scenes from the saved
 * LiamWheatCutCount value. In both scenes Liam is spawned as a temporary NPC, runs up to the
 * player and scolds them; the second scene also brings in a guard, fines the player and sends them
 * to Town9. The spawned NPCs are kept in fields so Complete and OnDisable can remove them, and
 * Complete does its own cleanup without calling base.Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;

namespace Wish
{
    public class LiamWheatCutscene : Cutscene
    {

        /// <summary>
        /// Only its location is used, as the spawn point for both Liam and the guard.
        /// </summary>
        [SerializeField] private PathDescription liamPath;

        private NPCAI liam;
        private NPCAI guard;

        private void OnEnable()
        {
            // The subscription follows the enabled state. OnDisable must remove it, or the static
            // event would keep calling into a disabled or destroyed cutscene.
            LiamWheat.onCutLiamWheat += OnCutLiamWheat;
        }
        
        private void OnDisable()
        {
            LiamWheat.onCutLiamWheat -= OnCutLiamWheat;
            // Also removes any temporary NPCs still present if the object is disabled partway
            // through a scene.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(liam);
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(guard);
        }

        private void OnCutLiamWheat()
        {
            if (CheckProgress())
            {
                Begin();
            }
        }
        
        public override void Complete()
        {
            DialogueController.Instance.CancelDialogue(true);
            Active = false;

            // Unity object truthiness: the progress flag is saved only when a progress asset is
            // assigned.
            if (_cutsceneProgress)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(_cutsceneProgress.progressID, true);
            }

            UIHandler.Instance.ShowAllUI();
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(liam);
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(guard);
        }

        protected override IEnumerator SceneRoutine()
        {
            // A count of 0 or 1 plays the warning scene, and 2 or more plays the guard scene. For
            // example, a stored count of 2 skips Cutscene1 and runs Cutscene2.
            if (SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter("LiamWheatCutCount") <= 1)
            {
                yield return Cutscene1();
                yield break;
            }

            yield return Cutscene2();
        }

        private IEnumerator Cutscene1()
        {
            // Liam walks two waypoints: first straight along his own x to 5 units above the
            // player's y, then to a point 2 units directly above the player. Both points use the
            // player's position as it is at this moment.
            liam = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Liam", liamPath.location);
            liam._moveSpeedMultiplier = 3f;
            
            List<PathDescription> path = new List<PathDescription>();
            path.Add(new PathDescription()
            {
                location = new Vector2(liam.transform.position.x, Player.Instance.transform.position.y + 5f),
            });
            path.Add(new PathDescription()
            {
                location = new Vector2(Player.Instance.transform.position.x, Player.Instance.transform.position.y + 2f),
            });

            liam.SetFullPath(path, Continue);

            yield return new WaitForSeconds(1f);

            // The player turns north after 1 second, possibly while Liam is still walking.
            // WaitForContinue then holds until his path callback fires, after which he faces south
            // toward the player.
            Player.Instance.facingDirection = Direction.North;
            
            yield return WaitForContinue();

            liam.FacingDirection = Direction.South;
            DialogueController.Instance.SetDialogueBustVisuals(liam.Bust, liam.NPCName);
            
            // Both choices have null actions, and the reply list is written in the same order as
            // the choices. Either way the outcome below is the same loss of relationship.
            yield return DialogueSingleWithResponse(
                "Farmer, it's you? I mistook you for a bandit just now![]I don't know how things are done where you come from, but in Sun Haven we don't take from our neighbor's fields.",
                new List<(string, UnityAction)>()
                {
                    ("I'm so sorry, it won't happen again.", null),
                    ("What are you going to do about it?", null),
                },
                new List<string>()   
                {
                   "Thanks, I really want us to be good neighbors.",
                   "If this happens again, I'll have to call the town guards.",
                });
            
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            
            yield return WaitForContinue();
            
            // The relationship change and Complete happen only after the fade's callback.
            liam.AddRelationship(-1);
            Complete();
        }

        private IEnumerator Cutscene2()
        {
            // The start matches Cutscene1. A guard then spawns at the same point and walks to 2
            // units right of the player at the player's height, then faces west toward them.
            liam = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Liam", liamPath.location);
            liam._moveSpeedMultiplier = 3f;
            
            List<PathDescription> path = new List<PathDescription>();
            path.Add(new PathDescription()
            {
                location = new Vector2(liam.transform.position.x, Player.Instance.transform.position.y + 5f),
            });
            path.Add(new PathDescription()
            {
                location = new Vector2(Player.Instance.transform.position.x, Player.Instance.transform.position.y + 2f),
            });

            liam.SetFullPath(path, Continue);

            yield return new WaitForSeconds(1f);

            Player.Instance.facingDirection = Direction.North;
            
            yield return WaitForContinue();

            liam.FacingDirection = Direction.South;
            DialogueController.Instance.SetDialogueBustVisuals(liam.Bust, liam.NPCName);
            
            yield return DialogueSingleWithResponse(
                "Farmer, it's you again? I said I would call the guards if I caught you taking my wheat.",
                new List<(string, UnityAction)>()
                {
                    ("Ooh, I'm so scared.", null),
                    ("Go ahead and call them, then.", null),
                },
                new List<string>()
                {
                    "GUARDS!!",
                    "GUARDS!!",
                });
            
            guard = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("GenericGuard1", liamPath.location);
            guard._moveSpeedMultiplier = 3f;

            List<PathDescription> guardPath = new List<PathDescription>();
            guardPath.Add(new PathDescription()
            {
                location = new Vector2(guard.transform.position.x + 2f, Player.Instance.transform.position.y + 5f),
            });
            guardPath.Add(new PathDescription()
            {
                location = new Vector2(Player.Instance.transform.position.x + 2f, Player.Instance.transform.position.y),
            });

            guard.SetFullPath(guardPath, Continue);
            
            yield return WaitForContinue();
            
            guard.FacingDirection = Direction.West;
            
            DialogueController.Instance.SetDefaultBox("Guard");
            
            DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "What's the trouble?",
                    },
                }, Continue, true);
            
            yield return WaitForContinue();
            
            // Liam's bust is set again for his line, which is why the Guard box is restored
            // afterward before the guard speaks.
            DialogueController.Instance.SetDialogueBustVisuals(liam.Bust, liam.NPCName);
            
            DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "I caught XX stealing wheat from my field.",
                    },
                }, Continue, true);
            
            yield return WaitForContinue();

            List<string> line = new List<string>()
            {
                $"I'll take it from here.[]Let's go thief, you're going to the slammer.",
                $"I'll take it from here.[]Let's go thief, you're going to the big house.",
                $"I'll take it from here.[]Let's go thief, you're going to jail.",
                $"I'll take it from here.[]Let's go thief, you're going into lockup.",
                $"I'll take it from here.[]Let's go thief, you're going to the pound.",
            };
            
            DialogueController.Instance.SetDefaultBox("Guard");
            
            DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        line[UnityEngine.Random.Range(0, line.Count)],
                    },
                }, Continue, true);
            
            yield return WaitForContinue();
            
            // The fine, relationship loss and scene change are issued without waiting. Complete
            // runs right after ChangeScene is called, not in a callback.
            Player.Instance.AddMoney(-200);
            liam.AddRelationship(-1f);
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(384f, 392.9746f), "Town9");
            
            Complete();
        }
    }
}
