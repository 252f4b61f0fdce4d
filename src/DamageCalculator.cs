/*
 * Holds a hit-result type and a static formula that reduces raw damage by defense and a percentage
 * reduction.
 */
using UnityEngine;

namespace Wish
{
    public class DamageHit
    {
        public bool hit;
        public float damageTaken;
        
    }
    public static class DamageCalculator
    {
        
        public static float CalculateFinalDamage(float damage, float defense, float damageReduction)
        {
            float finalDamage = damage;

            // With damage 20, defense 8 and reduction 0.25: 20 − 2 = 18, times 100/104 ≈ 17.31,
            // times 0.75 ≈ 12.98; negative results become 0.
            finalDamage -= defense / 4;
            finalDamage *= 100 / (100 + defense / 2);

            finalDamage *= 1 - damageReduction;

            finalDamage = Mathf.Max(0, finalDamage);

            return finalDamage;
        }
    }
}
