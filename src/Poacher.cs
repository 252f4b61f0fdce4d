/*
 * NPC that can be fought but never killed. Its health stops at 10, where it turns invincible,
 * stops and faces south. Hits that land make it chase the attacker.
 */
using UnityEngine;

namespace Wish
{
    public class Poacher : NPCAI
    {
        protected override void HandleHealth(bool fromLocalPlayer = true)
        {
            // Clamping to 10..10000 keeps damage from taking health below 10.
            currentHealth = Mathf.Clamp(currentHealth, 10, 10000);
            if(currentHealth <= 10)
            {
                Invincible = true;
                SetAIState(AIState.Still);
                FacingDirection = Direction.South;
            }
        }

        public override DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Enemy-type damage, death or invincibility all yield a miss with zero damage and no
            // reaction.
            if (damageInfo.damageType == DamageType.Enemy || _dead || Invincible)
            {
                return new DamageHit() { hit = false, damageTaken = 0 };
            }

            float damageTaken = damageInfo.damage;

            _chaseTarget = damageInfo.sender;

            // The knockback factor follows the attacker's power relative to _powerLevel but is
            // clamped to 0.25..1, so it never exceeds the base knockback.
            float knockBack = damageInfo.knockBack * Mathf.Clamp(1 + (damageInfo.power - _powerLevel) / 5, .25f, 1);
            damageInfo.knockBack = knockBack;

            // Only wandering or attacking states switch to chase; the animation resets to 0 first.
            if (_aiState == AIState.Wander || _aiState == AIState.Attack)
            {
                animation = 0;
                SetAIState(AIState.Chase);
            }

            SendDamage(damageInfo.damage, damageInfo.hitPoint, knockBack, damageInfo.damageType, damageInfo.stun, damageInfo.crit);

            onReceiveDamage?.Invoke(damageInfo);

            return new DamageHit() { hit = true, damageTaken = damageTaken };
        }
    }
}
