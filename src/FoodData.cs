/*
 * Serializable item data for food: the stat it grants, health and mana amounts, and fruit and meal
 * flags.
 */
using System;

namespace Wish
{
    [Serializable]
    public class FoodData : ItemData
    {
        public PermanentFoodStat foodStat;
        public float health;
        public float mana;
        public bool isFruit;
        public bool isMeal;
    }
}
