/*
 * Sells the unlock for a pet through a dialogue. If the save already has this pet's unlock flag, a
 * message is shown and the interaction ends when it closes; otherwise a yes or no question is
 * asked. Buying with enough coins sets the flag that the pet selector icons read and deducts the
 * price. Every path ends through EndInteract, which clears the guard set in Interact.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class PetStand : Entity, IInteractable
    {
        [SerializeField] private string petToBuy;
        [SerializeField] private int price;

        private bool interacting;

        /// <summary>
        /// Unlike the animal stand, this checks only its own guard and not whether another dialogue
        /// is running.
        /// </summary>
        public void Interact(int interactType)
        {
            if (interacting)
                return;

            interacting = true;
            
            DialogueController.Instance.CancelDialogue(false, null, true);
            DialogueController.Instance.SetDefaultBox(""); //Put profile picture at some point

            // The unlock key is built the same way PetIcon builds it, so buying here makes the
            // matching icon selectable.
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("petunlock" + petToBuy))
            {
                DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "You've already unlocked the " + petToBuy + "!"
                    }
                }, () =>
                {
                    EndInteract(0);
                });
            }
            else
            {
                DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new List<string>()
                        { "Would you like to buy this " + petToBuy + " for " + price + " coins?"},
                    responses = new Dictionary<int, Response>()
                    {
                        {1, new Response()
                        {
                            responseText = new StringFunction(() => { return "Yes."; }),
                            action = BuyPet
                        }},

                        {2, new Response()
                        {
                            responseText = new StringFunction(() => { return "No."; }),
                            action = () => EndInteract(0)
                        }}
                    }
                });
            }
        }

        public void EndInteract(int interactType)
        {
            DialogueController.Instance.CancelDialogue(true, null, true);
            interacting = false;
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }

        public Transform Transform
        {
            get { return transform; }
        }

        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(1, -0.005f, -0.005f) + new Vector3(0, 1 / Mathf.Sqrt(2f),   -1 / Mathf.Sqrt(2f)),
                    interactionText = new List<string>() { "Talk" }
                };
            }
        }

        /// <summary>
        /// If the balance is too low, the conversation ends and nothing is charged. Otherwise the
        /// flag is set before the coins are taken: a price of 300 with 450 coins leaves 150.
        /// </summary>
        private void BuyPet()
        {
            if (SingletonBehaviour<GameSave>.Instance.CurrentWorld.coins < price)
            {
                EndInteract(0);
                return;
            }
            
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("petunlock" + petToBuy, true);
            Player.Instance.AddMoney(-price);
            EndInteract(0);
        }
    }
}
