/*
 * Offers a dialogue menu that turns the player's mana into items at ten mana per item.
 * GetResponses builds the four choices. Each infuse action calls InfuseMana, which spends the
 * mana, adds the items and rebuilds the menu through RefreshDialogue so labels and enabled states
 * match the new mana. The interacting flag and the DialogueOnGoing check keep a second menu from
 * opening.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class ManaInfuser : Entity, IInteractable
    {
        protected bool interacting = false;



        public void Interact(int interactType)
        {
            if (interacting || DialogueController.Instance.DialogueOnGoing)
                return;
            interacting = true;
            DialogueController.Instance.CancelDialogue(false);
            DialogueController.Instance.SetDefaultBox("");
            var responses = GetResponses();
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string> { "Infuse 10 mana for 1  <sprite=\"orb_icon\" index=0>" },
                responses = responses
            });
        }

        private Dictionary<int, Response> GetResponses()
        {
            Dictionary<int, Response> responses = new Dictionary<int, Response>();

            // Labels are lambdas that read the mana when drawn, but enabled is fixed when this
            // dictionary is built. RefreshDialogue rebuilds the dictionary after each infusion to
            // keep the two in step.
            responses.Add(1, new Response()
            {
                responseText = () => Player.Instance.Mana >= 10 ? $"Infuse 10 mana (1  <sprite=\"orb_icon\" index=0>)" : $"<color=\"red\">Infuse 10 mana (1  <sprite=\"orb_icon\" index=0>)</color>",
                action = () => InfuseMana(10),
                enabled = Player.Instance.Mana >= 10
            });

            responses.Add(2, new Response()
            {
                responseText = () => Player.Instance.Mana >= 100 ? $"Infuse 100 mana (10  <sprite=\"orb_icon\" index=0>)" : $"<color=\"red\">Infuse 100 mana (10  <sprite=\"orb_icon\" index=0>)</color>",
                action = () => InfuseMana(100),
                enabled = Player.Instance.Mana >= 100,
            });

            // Infuse all rounds down to a multiple of ten: with 57 mana, the label shows 5 and the
            // action infuses 50, leaving 7.
            responses.Add(3, new Response()
            {
                responseText = () => $"Infuse all mana ({(int)(Player.Instance.Mana / 10)}  <sprite=\"orb_icon\" index=0>)",
                action = () => InfuseMana((int)(Player.Instance.Mana / 10) * 10),
                enabled = Player.Instance.Mana >= 10,
            });

            // The exit choice ends the interaction, which cancels the dialogue.
            responses.Add(4, new Response()
            {
                responseText = () => "See ya!",
                action = () => EndInteract(0),
            });

            return responses;
        }

        private void RefreshDialogue()
        {
            var responses = GetResponses();

            DialogueController.Instance.RefreshDialogue(new DialogueNode
            {
                dialogueText = new List<string> { "Infuse 10 mana for 1  <sprite=\"orb_icon\" index=0>" },
                responses = responses
            });
        }

        public void EndInteract(int interactType)
        {
            // interacting is cleared even when there was no dialogue to cancel.
            if (interacting)
                DialogueController.Instance.CancelDialogue();
            interacting = false;
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(1.25f, -5f / 1000, -5f / 1000) + new Vector3(0, 0.5f * Mathf.Sqrt(2), -0.5f * Mathf.Sqrt(2)),
                    interactionText = new List<string>() { "Infuse Mana" }
                };
            }
        }

        private void InfuseMana(int amount)
        {
            // Mana is checked again here because enabled was captured earlier. If mana is short,
            // nothing is spent, but the menu still refreshes.
            if (Player.Instance.Mana >= amount)
            {
                Player.Instance.UseMana(amount);
                // The item count uses integer division by ten, so 100 mana gives 10 items.
                Player.Instance.Inventory.AddItem(60001, amount / 10);
            }

            RefreshDialogue();
        }
    }
}
