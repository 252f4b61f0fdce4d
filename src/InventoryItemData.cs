/*
 * Pairs one item with its stack amount; the Index numbers fix each field's saved slot.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class InventoryItemData
    {
        [Index(0)]
        public virtual Item Item { get; set; }
		[Index(1)]
        public virtual int Amount { get; set; }
    }
}
