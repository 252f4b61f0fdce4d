/*
 * Runs a gate that opens through a two-step word riddle in dialogue. Interacting advances
 * "TheMysteryOfNelvari3Quest" into "TheMysteryOfNelvari4Quest", then asks two multiple-choice
 * questions. Their text comes from lockedText or unlockedText, depending on the character's
 * "NelvariTree" progress. Answering "Head" and then "Bark" calls Unlock, which hides the gate and
 * completes the fourth quest; any other answer calls FailUnlock and starts a 60-second cooldown.
 * On scene load, the gate is hidden if that quest is already complete.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class NelvariGate : Entity, IInteractable, IInitializeOnSceneLoad
    {
        [SerializeField]
        private List<string> lockedText;
        [SerializeField] 
        private List<string> unlockedText;

        /// <summary>
        /// Set while this gate's dialogue runs so a repeated Interact does nothing; EndInteract
        /// clears it.
        /// </summary>
        private bool interacting;
        /// <summary>
        /// Time.time of the last wrong answer, used for the 60-second cooldown.
        /// </summary>
        private float timeLastTried;

        private void Start()
        {
            
        }

        public void Interact(int interactType)
        {
            if (interacting)
            {
                return;
            }

            interacting = true;

            // This handoff runs on any interaction while the third quest is held, before the
            // cooldown check, so even a blocked attempt advances it.
            if (Player.Instance.QuestList.HasQuest("TheMysteryOfNelvari3Quest"))
            {
                Player.Instance.QuestList.CompleteQuest("TheMysteryOfNelvari3Quest");
                Player.Instance.QuestList.StartQuest("TheMysteryOfNelvari4Quest");
            }

            // Any dialogue already on screen is cancelled before the gate's own is pushed.
            DialogueController.Instance.CancelDialogue(false);
            DialogueController.Instance.SetDefaultBox();

            // For example, a wrong answer at Time.time 100 sets timeLastTried to 100; interacting
            // at 130 gives 30, which is under 60, so only the silent-tree line shows, while at 170
            // the riddle is asked again.
            if (Time.time - timeLastTried < 60)
            {
                DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new() { "The tree is not saying anything this time...[]Maybe I should figure out what he is trying to say and come back later." },
                });

                return;
            }


            // The first question uses text entries 0 and 1; only response 3, "Head", leads on to
            // the second question.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new() { GetText(0), GetText(1) },
                

                responses = new() {
                    { 1, new Response() {
                        responseText = () =>
                        {
                            return "Shed";
                        },
                        action = () =>
                        {
                                FailUnlock();
                        }
                    } },
                    { 2, new Response() {
                        responseText = () =>
                        {
                            return "Dread";
                        },
                        action = () =>
                        {
                                FailUnlock();
                        }
                    } },
                    { 3, new Response() {
                        responseText = () =>
                        {
                            return "Head";
                        },
                        action = () =>
                        {
                                // Closes the first question before pushing the second, which uses
                                // text entries 2 and 3.
                                DialogueController.Instance.CancelDialogue(false);
                                DialogueController.Instance.PushDialogue(new DialogueNode()
                                {
                                    dialogueText = new() { GetText(2), GetText(3) },

                                    responses = new() {
                                        { 1, new Response() {
                                            responseText = () =>
                                            {
                                                return "Park";
                                            },
                                            action = () =>
                                            {
                                                FailUnlock();
                                            }
                                        } },
                                        { 2, new Response() {
                                            responseText = () =>
                                            {
                                                return "Bark";
                                            },
                                            action = () =>
                                            {
                                                    // Response 2, "Bark", is the only answer to the
                                                    // second question that unlocks the gate.
                                                    Unlock();
                                            }
                                        } },
                                        { 3, new Response() {
                                            responseText = () =>
                                            {
                                                return "Spark";
                                            },
                                            action = () =>
                                            {
                                                FailUnlock();
                                            }
                                        } },
                                        { 4, new Response() {
                                            responseText = () =>
                                            {
                                                return "Embark";
                                            },
                                            action = () =>
                                            {
                                                FailUnlock();
                                            }
                                        } }
                                    }

                                });

                        }
                    } },
                    { 4, new Response() {
                        responseText = () =>
                        {
                            return "Tread";
                        },
                        action = () =>
                        {
                                FailUnlock();
                        }
                    } } }

            });
        }

        /// <summary>
        /// Cancels dialogue only while a gate interaction is running, so the calls that Unlock and
        /// FailUnlock make during scene load leave other dialogue alone.
        /// </summary>
        public void EndInteract(int interactType)
        {
            if (interacting)
            {
                DialogueController.Instance.CancelDialogue(true);
            }

            interacting = false;
        }


        public void Target()
        {

        }

        public void UnTarget()
        {

        }
        
        public Transform Transform { get { return transform; } }
        public InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(2f, -0.005f, -0.005f) + new Vector3(0f, 1.0606602f, -1.0606602f),
            interactionText = new() { "Investigate" }
        };

        /// <summary>
        /// Deactivating this GameObject removes the gate; the fourth quest is completed only if the
        /// player holds it.
        /// </summary>
        private void Unlock()
        {
            gameObject.SetActive(false);
            Debug.Log("Unlock nelvari gate");
            if (Player.Instance.QuestList.HasQuest("TheMysteryOfNelvari4Quest"))
            {
                Debug.Log("Unlock nelvari gate: complete quest");
                Player.Instance.QuestList.CompleteQuest("TheMysteryOfNelvari4Quest");
            }
            EndInteract(0);
        }

        private void FailUnlock()
        {
            // Reactivates the gate, which Initialize uses when the quest is not complete, and
            // stamps the cooldown time.
            gameObject.SetActive(true);
            EndInteract(0);
            timeLastTried = Time.time;
        }

        private string GetText(int index)
        {
            // Entries whose index is below the NelvariTree value use unlockedText, the rest
            // lockedText; for example, at 2, entries 0 and 1 are unlocked and 2 and 3 locked. Both
            // lists need at least four entries.
            if(SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter("NelvariTree") <= index)
            {
                return lockedText[index];
            }

            return unlockedText[index];
        }

        public void Initialize()
        {
            if (Player.Instance.QuestList.QuestComplete("TheMysteryOfNelvari4Quest"))
            {
                Unlock();
            } 
            else
            {
                FailUnlock();
            }

            // FailUnlock has just set timeLastTried to the current time, so resetting it to -100
            // keeps the cooldown from blocking the first attempt; for example, at Time.time 5 the
            // gap is 105.
            timeLastTried = -100;
        }

        public int Order => 100;
    }
}
