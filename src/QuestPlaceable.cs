/*
 * Quest object in the world that takes one itemToPlace from the player when interacted with. It
 * then writes 1f under progressTrigger into both the live quest's progress and the saved
 * QuestData, marks itself placed, and redraws. Placed state shows as full opacity, unplaced as
 * half opacity. LoadQuest restores the placed state from saved progress, and after placing further
 * interaction is refused.
 */
using System;
using UnityEngine;

namespace Wish
{
    // takes the required item from the player and places it for a quest
    public class QuestPlaceable : Entity, IInteractable, IQuestItem
    {
        [SerializeField]
        private ItemData itemToPlace;
        [SerializeField]
        private QuestAsset quest;
        [SerializeField]
        private string progressTrigger;

        /// <summary>
        /// Once set true it is not reset here, and it blocks both Interact and canInteract.
        /// </summary>
        private bool interacted = false;
        private Collider2D collider;

        protected virtual void Start() 
        {
            collider = GetComponent<Collider2D>();
        }

        protected virtual void FixedUpdate()
        {
        }

        public void Interact(int interactType)
        {
            if (interacted)
            {
                return;
            }

            // Only a player holding at least one itemToPlace proceeds; otherwise nothing changes.
            if (Player.Instance.Inventory.HasEnough(itemToPlace.id, 1))
            {
                // The quest must be active, or the lookups throw.
                var questProgress = Player.Instance.QuestList.GetQuest(quest.name).progress;
                var savedProgress = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.QuestData[quest.name];

                Player.Instance.Inventory.RemoveItem(itemToPlace.id, 1, 0);

                // Both writes store 1f as float bytes, which LoadQuest reads back with ToSingle.
                questProgress[progressTrigger] = BitConverter.GetBytes(1f);
                savedProgress[progressTrigger] = BitConverter.GetBytes(1f);

                interacted = true;
                UpdateVisual();
            }
        }

        /// <summary>
        /// The mesh is regenerated before recoloring; reading MeshRenderer.material gives this
        /// renderer its own material instance, so the alpha change does not affect other objects.
        /// </summary>
        private void UpdateVisual()
        {
            var mesh = GetComponentInChildren<MeshGenerator>();
            mesh.GenerateMesh();
            var mat = mesh.GetComponent<MeshRenderer>().material;
            mat.SetColor("_Color", new Color(1f, 1f, 1f, interacted ? 1f : 0.5f));
        }

        public void EndInteract(int interactType)
        {

        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }

        public Transform Transform => transform;
        public InteractionInfo InteractionPoint
        {
            get
            {
                // The point sits 1 unit along x and about 0.70 up and 0.71 back (sin 45° ≈ 0.7071,
                // less 0.005 on y and z) from the object's position.
                InteractionInfo info = new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(1, -0.005f, -0.005f) + new Vector3(0, Mathf.Sin(45 * Mathf.Deg2Rad), -Mathf.Sin(45 * Mathf.Deg2Rad)),
                    interactionText = new() { "Place Jun's Flower" },
                    canInteract = (!interacted && Player.Instance.Inventory.HasEnough(itemToPlace.id, 1)),
                };

                return info;
            }
        }
        public QuestAsset Quest => quest;

        public GameObject GameObject => gameObject;

        /// <summary>
        /// A missing key or null bytes leaves interacted false; ToSingle needs at least 4 bytes;
        /// any value of 1 or more counts as placed.
        /// </summary>
        public void LoadQuest(Quest questToLoad)
        {
            if (questToLoad.progress.TryGetValue(progressTrigger, out byte[] questComplete))
            {
                if (questComplete != null)
                {
                    float complete = BitConverter.ToSingle(questComplete, 0);

                    if (complete >= 1)
                    {
                        interacted = true;
                    }
                }
            }
            // Called in every case, so an unplaced object is drawn at half opacity too.
            UpdateVisual();
        }

        protected virtual void OnMouseOver()
        {
        }

        private void OnMouseExit()
        {
        }
    }
}
