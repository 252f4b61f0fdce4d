/*
 * Lets the player inspect a tree that shows one line from a text list, picked by a per-character
 * counter shared by every tree. Initialize uses saved progress and an active quest to decide
 * whether the tree can be inspected. Interact opens the dialogue, and EndInteract closes it; on
 * the first finished inspection of this treeIndex, EndInteract also advances the shared counter
 * and turns the tree off. The interacting flag ties the two calls together, so an EndInteract
 * without a matching Interact changes no progress.
 */
namespace Wish
{
    using System.Collections.Generic;
    using UnityEngine;

    public class NelvariTree : Decoration, IInteractable, IInitializeOnSceneLoad
    {
        [SerializeField] private List<string> text;
        public int treeIndex;

        /// <summary>
        /// Set by Interact and cleared by EndInteract, so a second Interact while the dialogue is
        /// open does nothing.
        /// </summary>
        private bool interacting = false;
        /// <summary>
        /// Feeds canInteract in InteractionPoint, so the tree can be inspected only while this is
        /// true.
        /// </summary>
        private bool active = false;

        public void Interact(int interactType)
        {
            if (interacting)
                return;

            interacting = true;

            DialogueController.Instance.CancelDialogue(false, null, true);
            DialogueController.Instance.SetDefaultBox("");

            // The "NelvariTree" counter is shared by all trees, so the line shown depends on how
            // many trees were already completed, not on treeIndex.
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new() { GetText(SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter("NelvariTree")) }
            });
        }

        public void EndInteract(int interactType)
        {
            // The per-tree flag keeps the shared counter from being raised twice for the same
            // tree.
            if(interacting && !SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("CompleteNelvariTree" + treeIndex))
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter("NelvariTree", SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter("NelvariTree") + 1);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("CompleteNelvariTree" + treeIndex, true);

                DisableSparkles();
            }

            DialogueController.Instance.CancelDialogue(true, null, true);

            interacting = false;
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                // The point sits size.x / 6 along x, plus a unit-length step split equally between
                // +y and -z.
                return new InteractionInfo
                {
                    transform = this.transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6, -0.005f, -0.005f) + new Vector3(0, 0.70710677f, -0.70710677f),
                    interactionText = new() { "Inspect" },
                    canInteract = active
                };
            }
        }

        private string GetText(int index)
        {
            // Clamps to the last entry: with three lines and index 5 this returns text[2], so
            // later trees repeat the final line.
            return text[Mathf.Min(index, text.Count - 1)];
        }

        private void EnableSparkles()
        {
            active = true;
        }

        private void DisableSparkles()
        {
            active = false;
        }

        public void Initialize()
        {
            // Completed trees stay off for good, and untouched trees stay off until
            // "TheMysteryOfNelvari3Quest" is held.
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("CompleteNelvariTree" + treeIndex) && Player.Instance.QuestList.HasQuest("TheMysteryOfNelvari3Quest"))
                EnableSparkles();
            else
                DisableSparkles();
        }

        public int Order => 1001;
    }
}
