/*
 * Serializable list of stat kinds, where each member's integer is its position, running from
 * Health at zero through SmithingSkill at thirty-nine.
 */
using System;
using UnityEngine;

namespace Wish
{
    [Serializable]
    public enum StatType
    {
        /// <summary>
        /// Values follow position, so inserting a member shifts every later number, for example
        /// SmithingSkill away from 39.
        /// </summary>
        Health,
        Mana,
        AttackDamage,
        AttackSpeed,
        HealthRegen,
        ManaRegen,
        Movespeed,
        Jump,
        MagicDamage,
        LifeSteal,
        LifeOnKill,
        MovespeedOnHit,
        MovespeedOnKill,
        HealthOnKill,
        Crit,
        DamageReduction,
        GoldFind,
        Knockback,
        StunDuration,
        Size,
        FishingSkill,
        MiningSkill,
        ExplorationSkill,
        Defense,
        FlatDamage,
        RomanceBonus,
        MoneyPerDay,
        BonusCombatEXP,
        BonusWoodcuttingEXP,
        BonusFishingEXP,
        BonusMiningEXP,
        BonusCraftingEXP,
        BonusFarmingEXP,
        StunChance,
        Accuracy,
        FarmingSkill,
        GoldPerCraft,
        MiningCrit,
        WoodcuttingCrit,
        SmithingSkill,
    }
}
