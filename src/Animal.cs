/*
 * An interactable farm animal built on AI. A player Use either feeds it (holding the feed item,
 * hunger below 5) or pets it. These actions change hunger (0–5) and relationship (0–10) in the
 * animal's data, may spawn drops once per day, and raise the static onAnimalEvent. SendPetEvent
 * applies the same stat changes without EXP, drops, item use or the event. A child AnimalCanvas
 * shows the name and two sliders, refreshed after each change. Right-clicking in range picks the
 * animal up into the inventory.
 */
using System;
using UnityEngine;
using Sirenix.Utilities;
using TMPro;
using DG.Tweening;
using UnityEngine.Events;

namespace Wish
{
    public class Animal : AI, IInteractable
    {
        #region Public Variables
        [Header("Animal Settings")]
        public string animalName;
        public AnimalItem animalItem;
        public int animalCapacity = 2;
        public int amountToDrop = 1;
        public bool canPickup = true;
        #endregion Public Variables
        #region Protected Variables
        protected AnimalCanvas animalCanvas;
        public static UnityAction<AnimalPositionData, AnimalEventType> onAnimalEvent;
        [SerializeField]
        protected ItemData itemToDrop;
        protected float width;
        #endregion Protected Variables
        #region AI Methods
        protected override void Awake()
        {
            base.Awake();
            // width is the first mesh square's top-right x divided by 24; InteractionPoint uses it
            // to shift the prompt position sideways.
            width = graphics.GetComponent<MeshGenerator>().Squares[0].TopRight.x / 24f;
            if (animalItem != null && animalItem.animalData != null)
            {
                // Resetting droppedItem at each day start lets the first qualifying pet of the day
                // drop items again. The lambda reads the animalItem field when it runs, so it
                // affects whatever item is set at that time.
                DayCycle.OnDayStart += () => animalItem.animalData.droppedItem = false;
            }
            
            animalCanvas = GetComponentInChildren<AnimalCanvas>();
            SetupAnimalCanvas();
        }
        #endregion AI Methods
        #region Animal Methods
        public void SetupAnimalCanvas()
        {
            if (animalCanvas)
            {
                // Sliders are normalised by the stat maxima, e.g. hunger 3 gives 0.6 and
                // relationship 7.5 gives 0.75.
                if (animalItem?.animalData != null)
                {
                    animalCanvas.name.text = (animalItem.animalData.name.IsNullOrWhitespace()) ? (animalName) : (animalItem.animalData.name);
                    animalCanvas.hungerSlider.value = (float)animalItem.animalData.hunger / 5f;
                    animalCanvas.relationshipSlider.value = (float)animalItem.animalData.relationship / 10f;
                }
                else
                {
                    // Without animal data, both bars show full.
                    animalCanvas.name.text = animalName;
                    animalCanvas.hungerSlider.value = 1f;
                    animalCanvas.relationshipSlider.value = 1f;
                }
            }
        }
        public void SetAnimalItem(AnimalItem animalItem)
        {
            this.animalItem = animalItem;
            SetupAnimalCanvas();
        }
        /// <summary>
        /// Assumes animalItem and its data are non-null; unlike PetAnimal and FeedAnimal it does
        /// not re-raise onAnimalEvent.
        /// </summary>
        public void SendPetEvent(AnimalEventType eventType)
        {
            switch(eventType)
            {
                case AnimalEventType.Pet:
                    SetAnimationState(2, 2f);
                    Emote(true, 0.33f);
                    // Same rule as PetAnimal: the first pet of the day on a fed animal (hunger
                    // above 0) gives +1 relationship and marks the drop as taken. Any later pet
                    // gives +0.1.
                    if (!animalItem.animalData.droppedItem && animalItem.animalData.hunger > 0)
                    {
                        animalItem.animalData.relationship = Mathf.Clamp(animalItem.animalData.relationship + 1f, 0f, 10f);
                        animalItem.animalData.droppedItem = true;
                    }
                    else
                    {
                        animalItem.animalData.relationship = Mathf.Clamp(animalItem.animalData.relationship + 0.1f, 0f, 10f);
                    }
                    break;
                case AnimalEventType.Feed:
                    SetAnimationState(2, 2f);
                    Emote(true, 0.33f);
                    // Added as int, clamped to 5, then cast back to byte, e.g. 5 + 1 stays 5.
                    animalItem.animalData.hunger = (byte)Mathf.Clamp(animalItem.animalData.hunger + 1, 0, 5);
                    break;
            }
            SetupAnimalCanvas();
        }
        #endregion Animal Methods
        #region Interaction Methods
        public void Interact(int interactType)
        {
            // Feeding and petting both set animation state 2 for 2 seconds, so a Use during that
            // state is ignored and reactions cannot stack.
            if(interactType == (int)InteractType.Use && animation != 2)
            {
                if (AnimalReadyToFeed())
                {
                    FeedAnimal();
                }
                else
                {
                    PetAnimal();
                }

                var directionX = Player.Instance.GraphicsPosition.x - graphics.position.x;
                var directionY = Player.Instance.GraphicsPosition.y - graphics.position.y;

                // Non-diagonal animals face only east or west by the sign of the x offset; an
                // offset of exactly 0 picks West.
                if (diagonal)
                {
                    UpdateFacingDirection(new Vector2(directionX, directionY));
                }
                else
                {
                    FacingDirection = directionX > 0f ? Direction.East : Direction.West;
                }

                SetupAnimalCanvas();
            }
        }
        bool AnimalReadyToFeed()
        {
            // Feeding wins only when the held item's ID matches and hunger is below 5; otherwise
            // Interact falls back to petting.
            return (Player.Instance.CurrentItem.ID() == 13201 && animalItem != null && animalItem.animalData != null && animalItem.animalData.hunger < 5);
        }
        void FeedAnimal()
        {
            Player.Instance.Pet();
            SetAnimationState(2, 2f);
            Emote(true, 0.33f);
            Player.Instance.AddEXP(ProfessionType.Farming, 5f);
            // Consumes one item from the player's currently selected slot.
            Player.Instance.Inventory.RemoveItemAt(Player.Instance.ItemIndex, 1);
            animalItem.animalData.hunger = (byte)Mathf.Clamp(animalItem.animalData.hunger + 1, 0, 5);
            onAnimalEvent?.Invoke(animalItem.animalData, AnimalEventType.Feed);
        }
        void PetAnimal()
        {
            Player.Instance.Pet();
            SetAnimationState(2, 2f);
            Emote(true, 0.33f);
            // Without animal data, petting only plays the reaction; no stats change and no event
            // is raised.
            if (animalItem == null || animalItem.animalData == null)
            {
                return;
            }
            if (!animalItem.animalData.droppedItem && animalItem.animalData.hunger > 0)
            {
                Player.Instance.AddEXP(ProfessionType.Farming, 10f);

                // The drop count is 2 with a 15% chance if the "Farming3a" node returns true,
                // otherwise 1. A further +1 comes with chance relationship/25, e.g. relationship
                // 10 gives a 40% chance. At most 3 drops.
                int amountDropped = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming3a") && Utilities.Chance(0.15f) ? 2 : 1;
                if (Utilities.Chance(animalItem.animalData.relationship / 25f))
                {
                    amountDropped += 1;
                }
                
                for (int i = 0; i < amountDropped; i++)
                {
                    // Each loop pass spawns amountToDrop of itemToDrop, so the total is
                    // amountDropped × amountToDrop, e.g. 3 × 1 = 3.
                    Pickup.Spawn(graphics.position.x, graphics.position.y, graphics.position.z, itemToDrop.id, amountToDrop, false, bounceAnimation: Pickup.BounceAnimation.Normal);
                }
                animalItem.animalData.relationship = Mathf.Clamp(animalItem.animalData.relationship + 1f, 0f, 10f);
                animalItem.animalData.droppedItem = true;
            }
            else
            {
                // Repeat pets, or pets on an animal with hunger 0, give a small EXP and
                // relationship bump with no drops.
                Player.Instance.AddEXP(ProfessionType.Farming, 2f);
                animalItem.animalData.relationship = Mathf.Clamp(animalItem.animalData.relationship + 0.1f, 0f, 10f);
            }
            onAnimalEvent?.Invoke(animalItem.animalData, AnimalEventType.Pet);
        }
        void PickupAnimal()
        {
            // Pickup is refused during the pet/feed reaction. The AnimalItem itself, with its
            // data, goes into the inventory before the NPC manager removes this animal.
            if (animation != 2)
            {
                Player.Instance.Inventory.AddItem(animalItem, 1);
                SingletonBehaviour<NPCManager>.Instance.DeleteAnimal(this);
            }
        }
        public void EndInteract(int interactType) { }
        public void Target() { }
        public void UnTarget() { }
        public Transform Transform => transform;
        public InteractionInfo InteractionPoint { get 
            {
                // The prompt point is offset by (width − 0.125) on x plus a unit vector at 45°
                // between up and back. The text list holds the feed or pet label, plus a pickup
                // label when canPickup is set. canInteract follows Active.
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(width - 0.125f, -0.005f, -0.005f) + new Vector3(0f, 0.7071068f, -0.7071068f),
                    interactionText = (!canPickup) ? (new() { ((AnimalReadyToFeed()) ? ("Feed " + GetName()) : ("Pet " + GetName())) }) : (new() { ((AnimalReadyToFeed()) ? ("Feed " + GetName()) : ("Pet " + GetName())), ("Pickup " + GetName()) }),
                    canInteract = Active
                };
            }
        }
        #region Private
        string GetName()
        {
            // Name fallback order: the data's name, then animalName, then the GameObject name with
            // "(Clone)" stripped.
            if (animalItem != null && animalItem.animalData != null && !animalItem.animalData.name.IsNullOrWhitespace())
            {
                return animalItem.animalData.name;
            }
            else if (!animalName.IsNullOrWhitespace())
            {
                return animalName;
            }
            return System.Text.RegularExpressions.Regex.Replace(gameObject.name, @"\(Clone\)", "");
        }
        #endregion Private
        #region MonoBehaviour
        protected virtual void OnMouseOver()
        {
            // Within 4 units with the inventory closed, Use2 is disabled under the key "animal" so
            // a right-click (mouse button 1) picks the animal up instead.
            if ((Player.Instance.transform.position - transform.position).magnitude < 4f && !UIHandler.InventoryOpen)
            {
                PlayerInput.AddDisableButton("animal", Button.Use2);
                MouseVisualManager.Instance.SetUse();

                if (Input.GetMouseButtonDown(1))
                {
                    PickupAnimal();
                }
            }
            else
            {
                MouseVisualManager.Instance.SetDefault();
                // Out of range, this branch runs each hovered frame, and each time it schedules a
                // removal 0.5 s later under the same "animal" key used to disable the button.
                DOVirtual.DelayedCall(0.5f, () => PlayerInput.RemoveDisableButton("animal", Button.Use2));
            }
        }
        protected virtual void OnMouseExit()
        {
            // Leaving the animal or disabling it always schedules Use2 to be re-enabled, so the
            // button does not stay blocked.
            DOVirtual.DelayedCall(0.5f, () => PlayerInput.RemoveDisableButton("animal", Button.Use2));
            MouseVisualManager.Instance.SetDefault();
        }
        protected void OnDisable()
        {
            DOVirtual.DelayedCall(0.5f, () => PlayerInput.RemoveDisableButton("animal", Button.Use2));
            MouseVisualManager.Instance.SetDefault();
        }
        #endregion MonoBehaviour
        #endregion Interaction Methods
        
    }
}
