using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A companion animal. A pet spawned for a player follows that player around; a pet placed in
    /// the world wanders about where it was put. Petting it raises its relationship.
    /// </summary>
    public class Pet : AI, IInteractable
    {
        [Header("Pet Settings")]
        public PetData petItemData;
        /// <summary>
        /// Whether Initialize sets the pet to follow its owner rather than wander about its home.
        /// </summary>
        public bool followPlayer = true;

        /// <summary>
        /// Raised when the local player pets a pet, with that pet's saved data.
        /// </summary>
        public static UnityAction<PetPositionData, AnimalEventType> onPetEvent;

        private PetItem _petItem;

        /// <summary>
        /// Binds the item that holds this pet's saved data.
        /// </summary>
        public void SetPetItem(PetItem petItem)
        {
            _petItem = petItem;
        }

        /// <summary>
        /// Gives the pet its owner and its home position, then sets it to follow the owner, or to
        /// wander about home when followPlayer is off.
        /// </summary>
        public void Initialize(Player player, Vector2 position)
        {
            _followTarget = player.transform;
            _homePosition = position;
            SetAIState(followPlayer ? AIState.Pet : AIState.Wander);
        }

        /// <summary>
        /// Use pets it, ignored while the 2-second petting animation plays: a heart, +1
        /// relationship up to 10, and the pet turns to the player.
        /// </summary>
        public void Interact(int interactType)
        {
            if (interactType != (int)InteractType.Use || animation == 2)
            {
                return;
            }

            Player.Instance.Pet();
            SetAnimationState(2, 2f);
            Emote(true, 0.33f);
            FacingDirection = Player.Instance.transform.position.x > transform.position.x ? Direction.East : Direction.West;

            if (_petItem != null && _petItem.petData != null)
            {
                _petItem.petData.relationship = (byte)Mathf.Min(_petItem.petData.relationship + 1, 10);
                onPetEvent?.Invoke(_petItem.petData, AnimalEventType.Pet);
            }
        }

        public void EndInteract(int interactType) { }
        public void Target() { }
        public void UnTarget() { }

        /// <summary>
        /// The prompt sits above the pet, on the same 45-degree slope as the other world
        /// prompts.
        /// </summary>
        public InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(0f, 0.7071068f, -0.7071068f) * Height * 0.5f,
            interactionText = new List<string> { "Pet " + GetName() },
            canInteract = Active
        };

        /// <summary>
        /// The name given to the pet, or the object's name without Unity's "(Clone)" suffix.
        /// </summary>
        private string GetName()
        {
            if (_petItem != null && _petItem.petData != null && !string.IsNullOrWhiteSpace(_petItem.petData.name))
            {
                return _petItem.petData.name;
            }
            return gameObject.name.Replace("(Clone)", "");
        }
    }
}
