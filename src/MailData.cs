/*
 * A ZeroFormatter mail entry that holds only a list of item amounts.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine.Events;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class MailData
    {
        [Index(0)] public virtual IList<ItemAmount> items { get; set; }
    }
}
