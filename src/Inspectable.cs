/*
 * Shows a fixed inspection text in the dialogue box named by dialogueName. The interacting flag
 * keeps Interact from stacking dialogues. EndInteract clears the flag and cancels the dialogue,
 * and is reached both from the dialogue callback and from outside.
 */
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;
using ZeroFormatter;

namespace Wish
{
    public class Inspectable : Entity, IInteractable
    {
        public Vector2 interactionOffset = new Vector2(1f, 0);
        public string interactionText = "Examine";

        public string dialogueName = "";

        [TextArea(50, 100)]
        public string inspectionText = "Seems like nothing of interest";

        protected bool interacting = false;

        public void Interact(int interactType)
        {
            // Calls made while a dialogue is showing are ignored until EndInteract resets the
            // flag.
            if (!interacting)
            {
                interacting = true;

                DialogueController.Instance.SetDefaultBox(dialogueName);
                DialogueController.Instance.PushDialogue(new DialogueNode()
                {
                    dialogueText = new System.Collections.Generic.List<string>() { inspectionText }
                }, () => { EndInteract(0); }, true);
            }
        }

        public void EndInteract(int interactType)
        {
            // With this guard, the dialogue callback and an external end don't both cancel the
            // dialogue.
            if (interacting)
            {
                interacting = false;
                DialogueController.Instance.CancelDialogue();
            }
        }

        public void Target() { }

        public void UnTarget() { }

        public virtual InteractionInfo InteractionPoint
        {
            get
            {
                // interactionOffset.y is added to y and subtracted from z. With the default offset
                // (1, 0), the point is position + (1, -0.005 + 0.354, -0.005 - 0.354).
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(interactionOffset.x, -5f / 1000 + interactionOffset.y, -5f / 1000 - interactionOffset.y) + new Vector3(0, 0.5f * Mathf.Sqrt(2) / 2, -0.5f * Mathf.Sqrt(2) / 2),
                    interactionText = new System.Collections.Generic.List<string>() { interactionText }
                };
            }
        }
    }
}
