/*
 * Serializable ItemData subclass that adds one int field, waterCapacity.
 */
using System;

namespace Wish
{
    [Serializable]
    public class WateringCanData : ItemData
    {
        public int waterCapacity;
    }
}
