/*
 * Moves the player to another scene for a scripted hangout with one NPC, plays an
 * inspector-authored list of DialogueChain entries, and then returns the player to where they
 * stood. The NPC is spawned as a temporary NPC inside the scene-change callback and destroyed in
 * Complete. Each entry is routed by its dialogueType to DialogueSingle, DialogueSingleWithResponse
 * or DialogueTreeChain, and every option carries a lambda that adds that option's
 * relationshipIncrease to the NPC. The coroutine waits on each helper in turn, so entries play
 * strictly in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class HangoutCutscene : Cutscene
    {
        [SerializeField] private string NPCname;
        [SerializeField] private PathDescription playerLocation;
        [SerializeField] private PathDescription npcLocation;

        [SerializeField] private Direction playerFacingDirection;
        [SerializeField] private Direction npcFacingDirection;

        /// <summary>
        /// Set only in the scene-change callback; the dialogue lambdas and Complete both read it,
        /// so it stays null until the new scene has loaded.
        /// </summary>
        private NPCAI npc;

        [SerializeField, Sirenix.OdinInspector.ListDrawerSettings(NumberOfItemsPerPage = 1)] 
        private List<DialogueChain> dialogueChain = new List<DialogueChain>();

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(npc);
        }

        protected override IEnumerator SceneRoutine()
        {
            // Position and scene name are captured before the first ChangeScene so that the final
            // ChangeScene can send the player back to them.
            Vector2 playerOriginalLocation = Player.Instance.transform.position;
            string originalScene = ScenePortalManager.ActiveSceneName;
            
            // The NPC is created inside the completion callback, after the target scene has
            // loaded, and Continue is called only once it is placed and both characters face their
            // configured directions.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(playerLocation.location, playerLocation.sceneToLoadString, null, null, (() =>
            {
                npc = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC(NPCname, npcLocation.location, playerLocation.sceneToLoadString);
                npc.FacingDirection = npcFacingDirection;
                Player.Instance.facingDirection = playerFacingDirection;
                Continue();
            }));
            yield return WaitForContinue();
            
            yield return new WaitForSeconds(1f);
            
            // Dialogue state is reset once, after the one-second pause and before the first entry
            // plays.
            DialogueController.Instance.ResetDialogue();

            // An empty list skips straight to the return trip.
            for(int i = 0; i < dialogueChain.Count; i++)
            {
                // dialogue is declared inside the loop body, so each iteration gets a fresh
                // variable and every relationship lambda reads the entry it was built for rather
                // than the last one.
                DialogueChain dialogue = dialogueChain[i];

                switch (dialogue.dialogueType)
                {
                    case DialogueTreeType.Single:

                        // With two or more options, only the first two are offered and any extras
                        // are ignored; otherwise options[0] is read, so a Single entry needs at
                        // least one option.
                        if (dialogue.options.Count >= 2)
                        {
                            // The last argument is true only for the final entry; with three
                            // entries, i equals 2 only on the third, so only that call gets true.
                            yield return DialogueSingle(dialogue.opener,
                                new List<(string dialogue, UnityAction action)>
                                {
                                    (dialogue.options[0].dialogue, () =>
                                    {
                                        // Passes this option's relationshipIncrease, which
                                        // defaults to 0, to the NPC's AddRelationship.
                                        npc.AddRelationship(dialogue.options[0].relationshipIncrease);
                                    }),
                                    (dialogue.options[1].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.options[1].relationshipIncrease);
                                    })
                                }, i == dialogueChain.Count - 1);
                        }
                        else
                        {
                            yield return DialogueSingle(dialogue.opener,
                                new List<(string dialogue, UnityAction action)>
                                {
                                    (dialogue.options[0].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.options[0].relationshipIncrease);
                                    })
                                }, i == dialogueChain.Count - 1);
                        }
                        
                        break;
                    case DialogueTreeType.SingleWithResponse:
                        
                        // Options and responses are read pairwise by index, so an entry with two
                        // options also needs two responses; unlike the other branches, the last
                        // argument here is false whatever the entry's position.
                        if (dialogue.options.Count >= 2)
                        {
                            yield return DialogueSingleWithResponse(dialogue.opener,
                                new List<(string dialogue, UnityAction action)>
                                {
                                    (dialogue.options[0].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.options[0].relationshipIncrease);
                                    }),
                                    (dialogue.options[1].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.options[1].relationshipIncrease);
                                    })
                                }, new List<string>()
                                {
                                    dialogue.responses[0],
                                    dialogue.responses[1]
                                }, false);
                        }
                        else
                        {
                            yield return DialogueSingleWithResponse(dialogue.opener,
                                new List<(string dialogue, UnityAction action)>
                                {
                                    (dialogue.options[0].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.options[0].relationshipIncrease);
                                    })
                                }, new List<string>()
                                {
                                    dialogue.responses[0]
                                }, false);
                        }
                        
                        break;
                    
                    case DialogueTreeType.DoubleTree:
                        
                        // A DoubleTree entry reads indices 0 and 1 of options and responses and
                        // indices 0 to 3 of finalOptions and finalResponses without any count
                        // check, matching the default sizes in DialogueChain.
                        yield return DialogueTreeChain(dialogue.opener,
                            new List<(string dialogue, UnityAction action)>
                            {
                                (dialogue.options[0].dialogue, () =>
                                {
                                    npc.AddRelationship(dialogue.options[0].relationshipIncrease);
                                }),
                                (dialogue.options[1].dialogue, () =>
                                {
                                    npc.AddRelationship(dialogue.options[1].relationshipIncrease);
                                })
                            },
                            new List<string>()
                            {
                                dialogue.responses[0],
                                dialogue.responses[1]
                            },
                            new List<List<(string dialogue, UnityAction action)>>()
                            {
                                // The four final options are split into two pairs, indices 0 and 1
                                // then 2 and 3, listed in the same order as the two first-level
                                // options; finalResponses below are split the same way.
                                new List<(string dialogue, UnityAction action)>()
                                {
                                    (dialogue.finalOptions[0].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.finalOptions[0].relationshipIncrease);
                                    }),
                                    (dialogue.finalOptions[1].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.finalOptions[1].relationshipIncrease);
                                    })
                                },
                                new List<(string dialogue, UnityAction action)>()
                                {
                                    (dialogue.finalOptions[2].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.finalOptions[2].relationshipIncrease);
                                    }),
                                    (dialogue.finalOptions[3].dialogue, () =>
                                    {
                                        npc.AddRelationship(dialogue.finalOptions[3].relationshipIncrease);
                                    })
                                }
                            }, new List<List<string>>()
                            {
                                new List<string>()
                                {
                                    dialogue.finalResponses[0],
                                    dialogue.finalResponses[1],
                                },
                                new List<string>()
                                {
                                    dialogue.finalResponses[2],
                                    dialogue.finalResponses[3],
                                }
                            }, i == dialogueChain.Count - 1);
                        
                        break;
                }
            }

            // Returns the player to the captured position and scene; Complete, which destroys the
            // NPC, runs only after this scene change finishes.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(playerOriginalLocation, originalScene, null, null, (() =>
            {
                Continue();
            }));
            yield return WaitForContinue();
            
            Complete();
        }
    }
}
