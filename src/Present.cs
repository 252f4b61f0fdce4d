/*
 * One-time starter gift. Start destroys it if the save's "startPresent" progress flag is already
 * true. Interact shows a message, adds one each of items 3301 and 3101, marks it opened and writes
 * that flag. EndInteract then removes the object, but only after it has been opened.
 */
using System;
using UnityEngine;

namespace Wish
{
    public class Present : Entity, IInteractable
    {
        private bool _opened = false;

        new protected void Start()
        {
            // The key is the stable hash of "startPresent"; the stored bytes are read as a boolean
            // from byte 0.
            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.progress.
                TryGetValue(global::Wish.Utilities.GetStableHashCode("startPresent"), out byte[] bytes)
                && BitConverter.ToBoolean(bytes, 0))
            {
                Debug.Log("Already opened present!");
                Destroy(gameObject);
            }
        }

        public void Interact(int interactType)
        {
            // Keeps a second interaction on the same object from granting the items again.
            if (_opened) return;
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.CancelDialogue(true, null, true);
            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new() { "You receive an " + ItemDatabase.GetItemData(3301).FormattedName + " and a " + ItemDatabase.GetItemData(3101).FormattedName + "!" }
                },
                null, true, false);
            Player.Instance.Inventory.AddItem(3301, 1, true);
            Player.Instance.Inventory.AddItem(3101, 1, true);
            _opened = true;
            // Stores true as bytes under the same hashed key, so Start removes the present on
            // later loads.
            SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Progress[global::Wish.Utilities.GetStableHashCode("startPresent")] = BitConverter.GetBytes(true);
        }

        public void EndInteract(int interactType)
        {
            // Ending the interaction before opening leaves the present in place.
            if (_opened)
            {
                DialogueController.Instance.CancelDialogue(true, null, true);
                Destroy(gameObject);
            }
        }

        public void Target()
        {
        }

        public void UnTarget()
        {

        }

        public Transform Transform => transform;

        public InteractionInfo InteractionPoint => new InteractionInfo 
        { 
            transform = transform, 
            interactionPoint = transform.position, 
            interactionText = new() { "Open" } 
        };
    }
}
