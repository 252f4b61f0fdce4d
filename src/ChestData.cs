/*
 * A saved chest at integer x, y with its short-keyed items. inUse is declared before items but
 * carries Index 3, and the Index decides the serialized layout.
 */
using System;
using System.Collections.Generic;
using Sirenix.Serialization;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class ChestData
    {
        [Index(0)] public virtual int x { get; set; }
        [Index(1)] public virtual int y { get; set; }
        [Index(3)] public virtual bool inUse { get; set; }
        [Index(2)] public virtual Dictionary<short, InventoryItemData> items { get; set; } = new Dictionary<short, InventoryItemData>();
    }
}
