/*
 * A ZeroFormatter record that holds only an event type, stored under Index 0.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class AnimalEvent
    {
        [Index(0)] public virtual AnimalEventType eventType { get; set; }
    }
}
