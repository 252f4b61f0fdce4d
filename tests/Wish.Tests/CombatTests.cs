/*
 * Drives combat and spells in the forest through real input and frame stepping, then checks the
 * results in the slime's health, the player's health and mana, experience and world objects. xUnit
 * builds a new instance of the class for each test and calls Dispose after it, so each test runs
 * in its own ForestFixture. The slime's health and power level are private, so they are read and
 * set by field name through reflection. The expected numbers assume that the slime starts at 30
 * health with defense 4 and that the player starts with 100 mana.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// Combat and spells in the forest (Wilderness1), reached from the farm by its portal: the
    /// slime north of the forest's ground.
    /// </summary>
    public class CombatTests : IDisposable
    {
        /// <summary>
        /// Created with each test instance and released by Dispose after the test.
        /// </summary>
        readonly ForestFixture forest = new ForestFixture();

        public void Dispose() => forest.Dispose();

        CharacterData character => forest.Character;

        static Player Player => Player.Instance;

        /// <summary>
        /// Looked up again on every access; First throws when no slime is left.
        /// </summary>
        static EnemyAI Enemy => UnityEngine.Object.FindObjectsOfType<EnemyAI>().First(enemy => enemy.enemyName == "Slime");

        /// <summary>
        /// GetField gives null if the field is renamed, and the call then throws
        /// NullReferenceException. The unboxing cast requires the field to be a float.
        /// </summary>
        static float EnemyHealth(EnemyAI enemy) => (float)typeof(EnemyAI).GetField("currentHealth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(enemy);

        static void AimAt(Vector3 world)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>
        /// Holds the key for that much game time, then releases it and steps one frame.
        /// </summary>
        static void Press(KeyCode key, float seconds = 0.1f)
        {
            Input.Press(key);
            Engine.Run(seconds);
            Input.Release(key);
            Engine.Step();
        }

        [Fact]
        public void AnEnemyWandersThenChasesAndAttacksThePlayerInItsAggroRange()
        {
            EnemyAI enemy = Enemy;
            Vector3 home = enemy.transform.position;
            // The slime counts as wandering once it is more than half a unit from where it
            // started, within 20 s.
            Assert.True(Engine.RunUntil(() => (enemy.transform.position - home).magnitude > 0.5f, 20f));
            Assert.Equal(AIState.Wander, enemy.AIState);
            float health = Player.Health;

            // The player is placed 4 units west of the slime, inside its aggro range.
            Player.SetPosition(new Vector2(enemy.transform.position.x - 4f, enemy.transform.position.y));
            Assert.True(Engine.RunUntil(() => enemy.AIState == AIState.Chase, 2f));
            Assert.True(Engine.RunUntil(() => enemy.AIState == AIState.Attack, 6f));
            Assert.True(Engine.RunUntil(() => Player.Health < health, 3f));
        }

        [Fact]
        public void TheSwordKillsAnEnemyThatDropsItsLootAndGivesCombatExp()
        {
            ForestFixture.Hold(CombatPrefabs.Sword);
            EnemyAI enemy = Enemy;
            Player.SetPosition(new Vector2(enemy.transform.position.x - 1f, enemy.transform.position.y));
            Engine.Step();

            // The button stays down the whole time, and the aim follows the slime each frame;
            // !enemy becomes true once Unity has destroyed it.
            Input.Press(KeyCode.Mouse0);
            bool dead = Engine.RunUntil(() =>
            {
                if (enemy)
                {
                    AimAt(enemy.transform.position);
                }
                return !enemy;
            }, 15f);
            Input.Release(KeyCode.Mouse0);

            Assert.True(dead);
            // A kill gives 25 combat experience and sets the Slimekilled progress to 1.
            Assert.Equal(25f, character.Professions[ProfessionType.Combat].experience);
            Assert.Equal(1f, GameSave.Instance.GetProgressFloat("Slimekilled"));
            // The drop lies on the ground, or the player standing there has picked it up.
            Assert.True(Engine.Objects<Pickup>().Any(p => p.Item != null && p.Item.ID() == 2001) || Player.Inventory.Items.Any(slot => slot.item != null && slot.item.ID() == 2001));
        }

        [Fact]
        public void ACritDoublesTheSwordsHit()
        {
            // The expected range below assumes this bonus doubles the hit.
            character.StatBonuses[StatType.Crit] = 1f;
            ForestFixture.Hold(CombatPrefabs.Sword);
            EnemyAI enemy = Enemy;
            Player.SetPosition(new Vector2(enemy.transform.position.x - 1f, enemy.transform.position.y));
            Engine.Step();
            AimAt(enemy.transform.position);
            Press(KeyCode.Mouse0, 0.05f);
            Engine.Run(0.5f);
            // 8 to 12 doubled, less defense 4: (2 * 8 - 1) * 100 / 102 at the least.
            Assert.InRange(30f - EnemyHealth(enemy), 15f * 100f / 102f, 23f * 100f / 102f);
        }

        [Fact]
        public void AHitFollowsTheDamageRules()
        {
            EnemyAI enemy = Enemy;
            // Defense 4: (10 - 1) * 100 / 102.
            DamageHit hit = enemy.ReceiveDamage(new DamageInfo { damage = 10, damageType = DamageType.PlayerNormal, level = 1, sender = Player.transform, hitPoint = enemy.transform.position + Vector3.left, knockBack = 1 });
            Assert.True(hit.hit);
            Assert.Equal(9f * 100f / 102f, hit.damageTaken, 3);
            Assert.Equal(30f - hit.damageTaken, EnemyHealth(enemy), 3);
            // Knocked back away from the hit point, and hurt.
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
            Assert.Equal(3, enemy.animation);
            Assert.Equal(AIState.Chase, enemy.AIState);

            // Enemy damage never hurts an enemy.
            Assert.False(enemy.ReceiveDamage(new DamageInfo { damage = 10, damageType = DamageType.Enemy, sender = Player.transform }).hit);
            // A level-1 attacker on a power-5 enemy keeps 1 - 3/5 of the damage.
            typeof(EnemyAI).GetField("_powerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(enemy, 5f);
            Assert.Equal((10f * 0.4f - 1f) * 100f / 102f, enemy.ReceiveDamage(new DamageInfo { damage = 10, damageType = DamageType.Player, level = 1, sender = Player.transform }).damageTaken, 3);
            // The expected values fit damage minus a quarter of the defense, times 100 over 100
            // plus half the defense: 20 with 8 gives 18 * 100 / 104, and 1 with 8 falls below zero
            // and gives 0.
            Assert.Equal(18f * 100f / 104f, DamageCalculator.CalculateFinalDamage(20, 8, 0), 3);
            Assert.Equal(0f, DamageCalculator.CalculateFinalDamage(1, 8, 0));
        }

        [Fact]
        public void ThornsFlyAtThePlayerAndEachHitsOnce()
        {
            float health = Player.Health;
            Player.SetPosition(new Vector2(Enemy.transform.position.x - 6f, Enemy.transform.position.y));
            Engine.Step();
            // The enemy's volley: two thorns of 6 to 8 damage, 0.12 s apart.
            Enemy.SpawnThorn();
            // The first thorn exists at once and the second by 0.5 s; both are gone 1.5 s later.
            Assert.Single(Engine.Objects<Projectile>());
            Engine.Run(0.5f);
            Assert.Equal(2, Engine.Objects<Projectile>().Count());
            Engine.Run(1.5f);
            Assert.Empty(Engine.Objects<Projectile>());
            // Two hits of 6 to 8 each give a loss of 12 to 16, so a thorn that hit twice would
            // push the loss out of range.
            Assert.InRange(health - Player.Health, 12f, 16f);
        }

        void Cast(int spell, Vector3 aim)
        {
            Player.SetSpell((ushort)spell, 1);
            AimAt(aim);
            // Z, held for 0.1 s, casts the spell just set at the aimed point.
            Press(KeyCode.Z);
        }

        [Fact]
        public void TheFireballSpendsManaAndBurnsTheEnemyItFliesInto()
        {
            EnemyAI enemy = Enemy;
            Player.SetPosition(new Vector2(enemy.transform.position.x - 4f, enemy.transform.position.y));
            Cast(CombatPrefabs.Fireball, enemy.transform.position);
            Engine.Run(1f);
            // The fireball costs 10 of the 100 mana.
            Assert.Equal(90f, Player.Mana, 0);
            Assert.True(EnemyHealth(enemy) < 30f);
        }

        [Fact]
        public void FireAndLightningDamageTheEnemyAndLightningAimedAwayFromEnemiesCostsNothing()
        {
            EnemyAI enemy = Enemy;
            Player.SetPosition(new Vector2(enemy.transform.position.x - 4f, enemy.transform.position.y));
            // Aimed 12 units down and to the left of the slime, with no enemy to chain to, so the
            // mana stays at 100.
            Cast(CombatPrefabs.ChainLightning, enemy.transform.position + new Vector3(-12f, -12f));
            Engine.Run(1.5f);
            Assert.Equal(100f, Player.Mana, 0);

            Cast(CombatPrefabs.FireBeam, enemy.transform.position);
            Engine.Run(1.5f);
            // The fire beam costs 20.
            Assert.Equal(80f, Player.Mana, 0);
            float afterFire = EnemyHealth(enemy);
            Assert.True(afterFire < 30f);

            Engine.Run(3f);
            Cast(CombatPrefabs.ChainLightning, enemy.transform.position);
            Engine.Run(1.5f);
            Assert.True(Player.Mana < 80f);
            Assert.True(EnemyHealth(enemy) < afterFire);
        }

        [Fact]
        public void TheCloudAndTheEarthquakeSpendManaButHoeNoWildGround()
        {
            Cast(CombatPrefabs.RainCloud, Player.transform.position + Vector3.right);
            Assert.True(Engine.RunUntil(() => Engine.Objects<Cloud>().Any(), 1f));
            // The cloud costs 15, and the earthquake another 15, which leaves 70.
            Assert.Equal(85f, Player.Mana, 0);

            Engine.Run(1f);
            Cast(CombatPrefabs.Earthquake, Player.transform.position + Vector3.down);
            Engine.Run(2f);
            Assert.Equal(70f, Player.Mana, 0);
            Assert.Empty(Engine.Objects<Earthspike>());
            // No tile is hoed in the forest.
            Assert.Empty(TileManager.Instance.farmingData);
        }

        [Fact]
        public void TheVaccuumulusSpendsManaAndBursts()
        {
            Cast(CombatPrefabs.Vaccuumulus, Player.transform.position + Vector3.right);
            Assert.True(Engine.RunUntil(() => Engine.Objects<ArcaneExplosion>().Any(), 1f));
            // The spell costs 15.
            Assert.Equal(85f, Player.Mana, 0);
        }

        [Fact]
        public void EachSpellRefusesWithoutEnoughMana()
        {
            // Leaves 5 mana, below every cost seen above, so no spell fires and the mana stays at
            // 5.
            Player.UseMana(95f);
            EnemyAI enemy = Enemy;
            Player.SetPosition(new Vector2(enemy.transform.position.x - 4f, enemy.transform.position.y));
            foreach (int spell in new[] { CombatPrefabs.Fireball, CombatPrefabs.FireBeam, CombatPrefabs.ChainLightning, CombatPrefabs.Vaccuumulus, CombatPrefabs.RainCloud, CombatPrefabs.Earthquake })
            {
                Cast(spell, enemy.transform.position);
                Engine.Run(1f);
            }
            Assert.Equal(5f, Player.Mana, 0);
            Assert.Equal(30f, EnemyHealth(enemy));
            Assert.Empty(Engine.Objects<ArcaneExplosion>());
            Assert.Empty(Engine.Objects<Cloud>());
            Assert.Empty(TileManager.Instance.farmingData);
        }
    }
}
