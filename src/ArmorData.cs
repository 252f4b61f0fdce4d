using System;

namespace Wish
{
    [Serializable]
    public class ArmorData : ItemData
    {
        public ArmorType armorType;
        public bool hasQuality;
        public int requiredLevel;
    }
}
