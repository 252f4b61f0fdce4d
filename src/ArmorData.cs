using System;

namespace Wish
{
    [Serializable]
    public class ArmorData : ItemData
    {
        public ArmorType armorType;
        /// <summary>
        /// The clothing style the armour shows on the character, by the style's name.
        /// </summary>
        public string Style;
        public bool hasQuality;
        public int requiredLevel;

        /// <summary>
        /// Chest, pants, gloves, hat and back pieces show on the character; rings, amulets and
        /// keepsakes do not.
        /// </summary>
        public bool IsVisualArmor()
        {
            return armorType <= ArmorType.Back;
        }

        public ArmorItem GenerateArmorItem()
        {
            return new ArmorItem(id);
        }
    }
}
