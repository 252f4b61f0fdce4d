/*
 * Deletes the item icon held by the pointer when clicked, unless the item is a quest item or not
 * marked as trashable, and then refreshes the inventory.
 */
#pragma warning disable 0649

using UnityEngine;
using UnityEngine.EventSystems;

namespace Wish
{
    public class TrashSlot : MonoBehaviour, IPointerDownHandler
    {
        public Inventory inventory;		//reference to our inventory, used for updating it

        public void OnPointerDown(PointerEventData eventData)
        {
            ItemIcon item = Inventory.CurrentItemIcon;
            if (item == null) return;

            ItemData data = ItemDatabase.GetItemData(item.item);

            if (data.category == ItemCategory.Quest)
                return;

            if (!data.canTrash) return;

            item.RemoveItemIcon();
            inventory.UpdateInventory();
        }
    }
}
