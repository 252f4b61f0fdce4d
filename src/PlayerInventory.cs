using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The local player's inventory on the UI hub. Slots 0-9 are the action bar and the backpack
    /// follows; each ArmorType has an equipment slot and a vanity slot after the backpack, at
    /// fixed numbers in ArmorType order.
    /// </summary>
    public class PlayerInventory : Inventory
    {
        private const int ArmorSlotStart = 40;
        private const int VanitySlotStart = 50;

        /// <summary>
        /// One panel per MajorInventoryPanel value, in its order.
        /// </summary>
        [SerializeField]
        private List<GameObject> _panels = new List<GameObject>();

        public static int GetIndexByArmorType(ArmorType armorType)
        {
            return ArmorSlotStart + (int)armorType;
        }

        public static int GetVanityIndexByArmorType(ArmorType armorType)
        {
            return VanitySlotStart + (int)armorType;
        }

        /// <summary>
        /// Shows the panel for majorPanel (a MajorInventoryPanel value), hides the others, and
        /// brings the slot icons up to date.
        /// </summary>
        public void EnableInventory(int majorPanel)
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                if (_panels[i])
                {
                    _panels[i].SetActive(i == majorPanel);
                }
            }
            UpdateInventory();
        }
    }
}
