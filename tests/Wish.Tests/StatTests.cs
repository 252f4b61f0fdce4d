/*
 * Checks Stats totals per StatType, Stat's text and operators, and DamageCalculator's final-damage
 * formula, all on plain objects with no scene.
 */
using System.Collections.Generic;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class StatTests
    {
        [Fact]
        public void StatsSumPerTypeAndRemovingKeepsTheEntryAtZero()
        {
            Stats stats = new Stats(new List<Stat> { new Stat(StatType.Defense, 5), new Stat(StatType.Defense, 3), new Stat(StatType.Mana, 10) });
            // Entries of one type add up: 5 + 3 = 8.
            Assert.Equal(8, stats.GetStat(StatType.Defense));

            Stats more = new Stats();
            more.Add(StatType.Mana, 2);
            stats.Add(more);
            // Adding a Stats merges per type: 10 + 2 = 12.
            Assert.Equal(12, stats.GetStat(StatType.Mana));

            stats.Remove(new List<Stat> { new Stat(StatType.Defense, 8) });
            Assert.Equal(0, stats.GetStat(StatType.Defense));
            // Removing down to 0 keeps the Defense entry in the dictionary.
            Assert.True(stats.stats.ContainsKey(StatType.Defense));

            stats.Remove(StatType.Health, 4);
            // Removing a type that was never added creates no entry, and GetStat gives 0 for a
            // missing type.
            Assert.False(stats.stats.ContainsKey(StatType.Health));
            Assert.Equal(0, stats.GetStat(StatType.Health));

            // Set replaces the total: Mana goes from 12 to 1.
            stats.Set(new Stat(StatType.Mana, 1));
            Assert.Equal(1, stats.GetStat(StatType.Mana));
        }

        [Fact]
        public void StatTextAndOperators()
        {
            // AttackSpeed is stored as a fraction and printed times 100, while LifeSteal's 5 is
            // printed as it is.
            Assert.Equal("+ 15% Attack Speed\n", new Stat(StatType.AttackSpeed, 0.15f).ToString());
            Assert.Equal("+ 5% Lifesteal\n", new Stat(StatType.LifeSteal, 5).ToString());
            Assert.Equal("+ 7 Defense\n", new Stat(StatType.Defense, 7).ToString());
            Stat sum = new Stat(StatType.Health, 10) + new Stat(StatType.Mana, 5);
            // + keeps the left operand's type and adds the values whatever the right type is: 10 +
            // 5 = 15 Health.
            Assert.Equal(StatType.Health, sum.statType);
            Assert.Equal(15, sum.value);
            Assert.Equal(20, (new Stat(StatType.Health, 10) * 2).value);
        }
    }

    public class DamageCalculatorTests
    {
        [Fact]
        public void DefenseAndReductionLowerDamageButNeverBelowZero()
        {
            // With no defense and no reduction, the damage passes through unchanged.
            Assert.Equal(50f, DamageCalculator.CalculateFinalDamage(50, 0, 0));
            // 100 - 20/4 = 95, then * 100 / (100 + 10) = 86.36..., then halved by 50 % reduction.
            Assert.Equal(95f * 100f / 110f * 0.5f, DamageCalculator.CalculateFinalDamage(100, 20, 0.5f), 3);
            // 2 - 40/4 = -8, clamped to 0.
            Assert.Equal(0f, DamageCalculator.CalculateFinalDamage(2, 40, 0));
        }
    }
}
