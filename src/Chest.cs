/*
 * Runs a shared storage container whose stored items live in a ChestData record. That record is
 * serialized into the decoration's meta bytes and broadcast whenever it changes. Interact copies
 * the player's saved items into a side panel, opens the UI and marks the chest in use; EndInteract
 * or CancelInteract closes the UI, clears the flag and broadcasts again. The local interacting
 * flag tracks this instance's own session, while data.inUse travels with the meta, so any instance
 * holding that meta refuses to open the chest.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Chest decoration with inventory
    /// </summary>
    public class Chest : Decoration, IInteractable
    {
        [SerializeField] protected GameObject ui;
        /// <summary>
        /// playerInventory mirrors the player's saved items only while the chest is open;
        /// sellingInventory holds the chest's own contents and is what SaveMeta serializes.
        /// </summary>
        [SerializeField] protected Inventory playerInventory;
        [SerializeField] protected Inventory sellingInventory;

        /// <summary>
        /// True only while this instance has the chest UI open; separate from data.inUse, which is
        /// shared through meta.
        /// </summary>
        protected bool interacting;

        protected ChestData data;
     
        public override bool Breakable
        {
            get
            {
                // Breaking is only allowed once the stored inventory is empty.
                return sellingInventory.Empty();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ui.SetActive(false);
        }

        protected virtual void Update()
        {

        }

        public virtual void Interact(int interactType)
        {
            // Opening needs both conditions: this instance is not already in a session, and the
            // shared meta does not mark the chest as in use.
            if (!interacting && !data.inUse)
            {
                interacting = true;
                data.inUse = true;

                // set inventory
                GameSave.Instance.SavePlayerInventory();
                // The save is updated before its item list is copied into the panel, so the panel
                // starts from the save's latest state.
                playerInventory.LoadInventory(GameSave.Instance.CurrentSave.characterData.Items);

                SetupIconEvent();

                UIHandler.Instance.OpenUI(ui, ui.transform.parent);

                // Static icon targets route item moves between the player's panel and the chest;
                // every close path clears them again.
                ItemIcon.PrimaryInventory = playerInventory;
                ItemIcon.ExternalInventory = sellingInventory;

                // Broadcasting the in-use flag makes other holders of this meta reject Interact
                // until it is cleared.
                SaveMeta();
                SendNewMeta(meta);
            } else
            {
                // Only the shared in-use flag gives feedback; a second Interact during this
                // instance's own session is ignored silently.
                if (data.inUse)
                {
                    AudioManager.Instance.PlayAudio(Prefabs.Instance.errorSound, 0.25f);
                    NotificationStack.Instance.SendNotification("Someone is already using this.");
                }
            }
        }

        public void SetupIconEvent()
        {
            foreach (var icon in ui.GetComponentsInChildren<ItemIcon>())
            {
                icon.Locked = false;
                icon.Contract();
            }
        }

        public override void SaveMeta()
        {
            base.SaveMeta();

            // Rebuilds the record from the current stored inventory, keyed by slot number cast to
            // short; a repeated slot number keeps the last slot's item.
            Dictionary<short, InventoryItemData> itemData = new Dictionary<short, InventoryItemData>();

            foreach (var slot in sellingInventory.Items)
            {
                itemData[(short)slot.slotNumber] = new InventoryItemData
                {
                    Item = slot.item,
                    Amount = slot.amount,
                };
            }
            // The flag is carried over because the new record replaces the old one entirely.
            bool inUse = data.inUse;
            data = new ChestData { x = 0, y = 0, items = itemData, inUse = inUse };

            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);

            DeserializeMeta(decorationData.meta, ref data);

            // A saved in-use flag is cleared on load, so a chest saved mid-session does not stay
            // locked.
            data.inUse = false;

            sellingInventory.LoadInventory(data.items);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            DeserializeMeta(newMeta, ref data);

            sellingInventory.LoadInventory(data.items);

            // A local session is closed when meta arrives marked in use; unlike EndInteract, the
            // player's panel is not written back to the save here.
            if (interacting && data.inUse)
            {
                interacting = false;

                UIHandler.Instance.CloseExternalUI(ui);

                ItemIcon.PrimaryInventory = null;
                ItemIcon.ExternalInventory = null;
            }
        }

        public virtual void EndInteract(int interactType)
        {
            if (interacting)
            {
                interacting = false;

                // Writes the panel's items back to the save and reloads them, so moves made in the
                // chest UI reach the player's real inventory.
                GameSave.Instance.SavePlayerInventory(playerInventory.Items);
                GameSave.Instance.LoadPlayerInventory();

                UIHandler.Instance.CloseExternalUI(ui);

                ItemIcon.PrimaryInventory = null;
                ItemIcon.ExternalInventory = null;

                data.inUse = false;
                SaveMeta();
                SendNewMeta(meta);
            }
        }

        public void CancelInteract()
        {
            // Closes the session and clears the shared flag like EndInteract, but does not write
            // the panel back to the save.
            if (interacting)
            {
                interacting = false;

                UIHandler.Instance.CloseExternalUI(ui);

                ItemIcon.PrimaryInventory = null;
                ItemIcon.ExternalInventory = null;

                data.inUse = false;
                SaveMeta();
                SendNewMeta(meta);
            }
        }

        public void Target()
        {

        }

        public void UnTarget()
        {
        }

        public virtual InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.70710677f, -0.70710677f),
                    interactionText = new List<string> { "Open" },
                };
            }
        }
    }
}
