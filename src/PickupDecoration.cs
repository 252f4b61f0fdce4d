/*
 * A placed decoration that shows an item icon and is collected by interacting with it. Interact
 * gives the item to the local player, adds Exploration EXP when foragingEXP is positive, and
 * removes the decoration from the active scene. The remaining interaction hooks do nothing, so the
 * single Interact call does all the work.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class PickupDecoration : Decoration, IInteractable
    {
        [SerializeField] protected ItemData itemData;
        [SerializeField] protected float foragingEXP;

        protected MeshGenerator meshGenerator;

        protected override void Awake()
        {
            base.Awake();

            meshGenerator = GetComponentInChildren<MeshGenerator>();

            // The icon from itemData is applied to the child mesh generator, and the mesh is
            // rebuilt from it.
            this.meshGenerator.sprite = itemData.icon;
            this.meshGenerator.GenerateMesh();
        }

        public virtual void Interact(int interactType)
        {
            Player.Instance.Pickup(itemData);

            if(foragingEXP > 0)
            {
                Player.Instance.AddEXP(ProfessionType.Exploration, foragingEXP);
            }

            SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(Position, size, ScenePortalManager.ActiveSceneIndex, false);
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

        public InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f)
                                 + new Vector3(0, 0.70710677f, -0.70710677f),
            interactionText = new List<string> { "Pick" }
        };
    }
}
