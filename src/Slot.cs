/*
 * One inventory slot that takes the item icon held by the pointer when clicked. A click either
 * drops the icon back on its own slot, places a copy into a restricted slot, or moves the whole
 * stack into an empty ordinary slot, then refreshes the inventory. Restrictions come from flags: a
 * single item, a specific item up to a count, or armor of one type whose required level the Combat
 * profession must reach. ValidateItem, GetAddAmount and CanSwapIcons share these rules with other
 * inventory code.
 */
#pragma warning disable 0649

using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Wish
{
    public class Slot : MonoBehaviour, IPointerDownHandler
    {
        public Inventory inventory;
        public int slotNumber;

        public bool onlyAcceptSingleItem;

        public bool onlyAcceptSpecificItem;
        public ItemData itemToAccept;
        public int numberOfItemToAccept;

        public bool requireArmorType;
        [ShowIf("requireArmorType")]
        public ArmorType acceptableArmorType;

        public void OnPointerDown(PointerEventData eventData)
        {
            ItemIcon droppedItem = Inventory.CurrentItemIcon;
            if (droppedItem == null) return;

            // Dropping on the icon's own slot re-binds it to the stored entry and returns without
            // validation or an inventory refresh.
            if (droppedItem.slotIndex == slotNumber)
            {
                //If same slot as before.
                droppedItem.Initialize(inventory.Items[slotNumber]);
                droppedItem.DropIcon();
                return;
            }

            if (!ValidateItem(droppedItem)) return;

            if (onlyAcceptSingleItem)
            {
                // An item ID of 0 marks the slot as empty.
                if (inventory.Items[slotNumber].item.ID() == 0) //Only place copy of icon if there are no other items place in this slot
                    droppedItem.PlaceCopyOfIcon(1, this, slotNumber);
            }
            else if (onlyAcceptSpecificItem)
            {
                if (inventory.Items[slotNumber].item.ID() == 0) //Only place copy of icon if there are no other items place in this slot
                    droppedItem.PlaceCopyOfIcon(numberOfItemToAccept, this, slotNumber);
            }
            else
            {
                //If nothing in slot
                if (inventory.Items[slotNumber].item.ID() == 0)
                {
                    // An ordinary slot only takes the stack when it is empty; clicking an occupied
                    // one still refreshes the inventory but moves nothing.
                    inventory.Items[slotNumber].item = droppedItem.item;
                    inventory.Items[slotNumber].amount = droppedItem.amount;

                    droppedItem.Initialize(inventory.Items[slotNumber]);
                    droppedItem.DropIcon();
                    droppedItem.SetupTooltip();
                }
            }



            inventory.UpdateInventory();
        }

        public bool ValidateItem(ItemIcon droppedItem)
        {
            return ValidateItem(droppedItem.item.ID());
        }
        public bool ValidateItem(int id)
        {
            if (requireArmorType)
            {
                // A null result means the item is not armor, so it is rejected.
                ArmorData armorData = ItemDatabase.GetItemData<ArmorData>(id);

                //if not armor or is not correct armortype
                if (armorData == null || armorData.armorType != acceptableArmorType)
                    return false;

                // A requiredLevel of 0 means no requirement; armor needing level 5 is refused
                // while Combat is level 4.
                if (armorData.requiredLevel > 0 && SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].level < armorData.requiredLevel)
                {
                    return false;
                }
            }

            // Applies after the armor checks, so a slot with both flags needs the exact item and a
            // matching armor type.
            if (onlyAcceptSpecificItem && id != itemToAccept.id)
                return false;

            return true;
        }

        /// <summary>
        /// A single-item slot holding 1 allows 0 more; a specific-item slot with count 10 holding 7
        /// turns a request for 5 into 3.
        /// </summary>
        public int GetAddAmount(int currentAmount, int amountAttemptingToAdd)
        {
            if (onlyAcceptSingleItem)
            {
                amountAttemptingToAdd = Mathf.Clamp(amountAttemptingToAdd, 0, 1 - currentAmount);
            }
            if (onlyAcceptSpecificItem)
            {
                amountAttemptingToAdd = Mathf.Clamp(amountAttemptingToAdd, 0, numberOfItemToAccept - currentAmount);
            }

            return amountAttemptingToAdd;
        }

        /// <summary>
        /// Restricted slots never swap, since they hold copies or counted amounts rather than plain
        /// stacks.
        /// </summary>
        public bool CanSwapIcons(ItemIcon droppedItem)
        {
            if (onlyAcceptSingleItem) return false;
            if (onlyAcceptSpecificItem) return false;
            if (!ValidateItem(droppedItem)) return false;

            return true;
        }
    }
}
