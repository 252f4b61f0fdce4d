/*
 * Names input actions, with explicit numbers grouped in ranges: core actions 0 to 7, inventory
 * slots 11 to 20, emotes 31 to 37, then Escape, spells, actionbar swap and Use2.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public enum Button
    {
        Swing = 0,
        Jump = 1,
        Inventory = 2,
        Interact = 3,
        Continue = 4,
        Back = 5,
        Skills = 6,
        Quests = 7,
        /// <summary>
        /// Slot numbers follow 10 plus the slot, so InventorySlot10 is 20.
        /// </summary>
        InventorySlot1 = 11,
        InventorySlot2 = 12,
        InventorySlot3 = 13,
        InventorySlot4 = 14,
        InventorySlot5 = 15,
        InventorySlot6 = 16,
        InventorySlot7 = 17,
        InventorySlot8 = 18,
        InventorySlot9 = 19,
        InventorySlot10 = 20,
        Emote1 = 31,
        Emote2 = 32,
        Emote3 = 33,
        Emote4 = 34,
        Emote5 = 35,
        Emote6 = 36,
        Emote7 = 37,
        Escape = 40,
        Spell1 = 50,
        Spell2 = 51,
        SwapActionbar = 60,
        Use2 = 65
    }
}
