/*
 * Interaction contract: start and end an interaction by an integer type, gain or lose targeting,
 * and expose an interaction point. InteractionType lists hitbox, mouse, both or none.
 */
using UnityEngine;

namespace Wish
{
    public interface IInteractable
    {
        void Interact(int interactType);
        void EndInteract(int interactType);
        void Target();
        void UnTarget();
        InteractionInfo InteractionPoint { get; }
    }

    public enum InteractionType
    {
        HitboxOnly,
        MouseOnly,
        Both,
        None
    }
}
