/*
 * Plays the player's meeting with Elios. UI is hidden, the player walks a serialized path, a
 * cinematic camera takes over and four dialogue prompts run one after another. Each step waits
 * through the Continue callback and WaitForContinue pair from the Cutscene base. Only the first
 * answer changes what is said next, and it is kept in a local that the response lambdas capture.
 * The routine ends by completing one quest and calling Complete, which starts the next quest and
 * spawns a temporary Lucia whose dialogue offers a trip back to Town9, while OnDisable removes her
 * if she is still around.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;

using Sirenix.OdinInspector;

namespace Wish
{
    public class JourneyToDragonsMeetCutscene2 : Cutscene
    {
        /// <summary>
        /// The temporary NPC created in Complete is held here so that the travel callback and
        /// OnDisable both act on the same instance.
        /// </summary>
        private NPCAI luciaAI;
        
        /// <summary>
        /// Called at the end of SceneRoutine, after the camera has been handed back. It restores
        /// the UI, starts the follow-up quest and places Lucia at a fixed spot, facing west, with
        /// replacement dialogue.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI();
            
            Player.Instance.QuestList.StartQuest("TheSunDragonsProtection3Quest");
            
            luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(116f, 87.85802f), "");
            luciaAI.FacingDirection = Direction.West;
            
            // Response 1 moves the player to Town9 and, in the scene-change callback, turns the
            // player south and destroys Lucia. Response 2 only closes the dialogue and leaves
            // Lucia in the scene.
            luciaAI.OverrideDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "XX, you're a mage! I thought I felt some magical energy in you when we first met, but now that energy is bursting from you. Congratulations!",
                    "Elios gave me my blessing when I was much younger, so I know it can be a lot to take in. I'm always around to talk if you're feeling unsure about your magic or anything else.",
                    "For now, how about we head back home?"
                },
                responses = new Dictionary<int, Response>()
                {
                    {
                        1, new Response()
                        {
                            responseText = () => "I'm ready to go.",
                            action = () =>
                            {
                                SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(421.2083f, 312.0143f), "Town9", null, delegate()
                                {
                                    Player.Instance.facingDirection = Direction.South;
                                    // Lucia is removed only once the scene change calls back, not
                                    // at the moment the option is picked.
                                    SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(luciaAI);
                                } );
                            }
                        }
                    },
                    {
                        2, new Response()
                        {
                            responseText = () => "I'd rather stay.",
                            action = () =>
                            {
                                DialogueController.Instance.CancelDialogue();
                            }
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Covers the case where Lucia was spawned but the travel option was never chosen. The ?.
        /// skips the call when there is no NPCManager instance.
        /// </summary>
        private void OnDisable()
        {
            SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(luciaAI);
        }

        [SerializeField, BoxGroup("Scene Settings")] private CinematicCamera cinCamera;
        [SerializeField, BoxGroup("Scene Settings")] private List<PathDescription> _playerPath;
        
        /// <summary>
        /// Each step that waits on an outside action passes Continue as its callback and then
        /// yields WaitForContinue, and these pairs keep the steps in order. The WaitForSeconds
        /// yields only space out timing and do not wait for any earlier action to finish.
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI(false, true);

            yield return new WaitForSeconds(0.5f);

            // Walks the serialized path at speed 5 and turns north at the end. The routine does
            // not wait for arrival, only for the 1 second below.
            Player.Instance.SetFullPath(_playerPath, 5f, delegate
            {
                Player.Instance.facingDirection = Direction.North;
            });

            yield return new WaitForSeconds(1f);

            // Spot 0 is overwritten with the live player-camera position, so the cinematic starts
            // from the view the player already has. The other spots keep their inspector values.
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.cameraSpots[0].zoom = 11.25f;
            
            cinCamera.gameObject.SetActive(true);
            
            // CameraRoutine is called rather than yielded, so only the fixed 2 second wait below
            // separates the camera move from the first dialogue.
            cinCamera.CameraRoutine();

            yield return new WaitForSeconds(2f);

            // Holds the index of the first answer. The four actions write 0 to 3, matching the
            // switch cases below, and the starting 0 selects the Myself branch if no action runs.
            int response = 0;
            
            DialogueController.Instance.SetDefaultBox("");

            DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>()
                    {
                        "I have been waiting for you, XX. It is fortunate that Lucia brought you here unharmed.[]I am Elios, the Sun Dragon and guardian of Sun Haven.[]Sun Haven is an enduring community with a bountiful future. I carry the responsibility of preserving the commonwealth here. It is not a duty I take lightly.[]As guardian, I prefer to see each new arrival myself. XX, I require a glimpse of your innermost self.[]Clear your mind. Respond only with the purest truth.",
                        "XX, for whom do you live your life?"
                    },
                    responses = new Dictionary<int, Response>()
                    {
                        {
                            1, new Response()
                            {
                                responseText = () => "Myself.",
                                action = () =>
                                {
                                    response = 0;
                                }
                            }
                        },
                        {
                            2, new Response()
                            {
                                responseText = () => "My friends.",
                                action = () =>
                                {
                                    response = 1;
                                }
                            }
                        },
                        {
                            3, new Response()
                            {
                                responseText = () => "My family.",
                                action = () =>
                                {
                                    response = 2;
                                }
                            }
                        },
                        {
                            4, new Response()
                            {
                                responseText = () => "My ancestors.",
                                action = () =>
                                {
                                    response = 3;
                                }
                            }
                        },
                    }
                }, Continue);
            
            yield return WaitForContinue();

            var responseLine = "";
            
            // Picks Elios's reply to the first answer. For example, choosing My family (key 3) set
            // response to 2, which gives the seed line. All four replies end with the same
            // follow-up question, and the next prompt's choices answer it.
            switch (response)
            {
                case 0:
                    responseLine = "Yourself, I see. Indeed, every tree in the forest must lift itself out of the dirt.[]XX, where do you feel the strongest natural connection?";
                    break;
                case 1:
                    responseLine = "Your friends, I see. Indeed, no one tree can make a forest.[]XX, where do you feel the strongest natural connection?";
                    break;
                case 2:
                    responseLine = "Your family, I see. Indeed, the tree can not grow without the seed.[]XX, where do you feel the strongest natural connection?";
                    break;
                case 3:
                    responseLine = "Your ancestors, I see. Indeed, the fires of the past fertilize today's soil.[]XX, where do you feel the strongest natural connection?";
                    break;
            }
            
            // The answers to this question and the next one have no actions, so this class neither
            // stores nor uses the choice.
            DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>()
                    {
                        responseLine,
                    },
                    responses = new Dictionary<int, Response>()
                    {
                        {
                            1, new Response()
                            {
                                responseText = () => "A blazing fire.",
                            }
                        },
                        {
                            2, new Response()
                            {
                                responseText = () => "A soaring cloud.",
                            }
                        },
                        {
                            3, new Response()
                            {
                                responseText = () => "A flowing river.",
                            }
                        },
                        {
                            4, new Response()
                            {
                                responseText = () => "A standing tree.",
                            }
                        },
                    }
                }, Continue);
            
            yield return WaitForContinue();
            
            DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>()
                    {
                        "XX, what sets your heart alight?"
                    },
                    responses = new Dictionary<int, Response>()
                    {
                        {
                            1, new Response()
                            {
                                responseText = () => "Fulfilling my destiny.",
                            }
                        },
                        {
                            2, new Response()
                            {
                                responseText = () => "Living in the moment.",
                            }
                        },
                    }
                }, Continue);
            
            yield return WaitForContinue();
            
            DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>()
                    {
                        "Hm... How curious. XX, there is power within you. Your energy is almost familiar. Were I blind, I would surely think a young dragon stood before me.[]I cannot say what this means for your fate, but this power will only grow. Mind your ways. Explore your connection with this magic. Nurture yourself.[]And XX, your powers will undoubtedly have consequences on our world. Though this responsibility falls only on you, remember that you are not alone.[]Do not alienate yourself from your neighbors. They will support you when you falter.[]I grant you my blessing, XX.[]You now have access to the great power that resides within you, but you must hone your skills before continuing on your journey. When the time is right, I will reach out to guide you.[]As you leave this place, you enter your new life. Walk confidently toward your fortune, XX.",
                    },
                }, Continue, true);
            
            yield return WaitForContinue();
            
            // Waits for the quest-completion callback before dismantling the camera, so Complete,
            // which starts the next quest, runs only after this quest is done.
            Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection2Quest", Continue);
            
            yield return WaitForContinue();
            
            cinCamera.gameObject.SetActive(false);
            // The player camera is reset from the cinematic camera's position, so control returns
            // from where the cinematic ended.
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position);
            Complete();
        }
    }
}
