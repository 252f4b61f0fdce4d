/*
 * Exercises profession EXP, the skill tree and spell slots through the UI a player uses. Each test
 * gets a ForestFixture, disposed with the test, whose character records the unlocked nodes; AddEXP
 * feeds the bars that Bar finds, OpenSkills presses K and picks a panel, and clicks on nodes spend
 * points and change the Player's stats. The spell test then picks spells in slot dropdowns and
 * casts with Z and X, reading mana to tell a cast from a refusal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// Profession EXP, the skill tree and the spells it unlocks, in a new character's game
    /// started on the farm and walked into the forest.
    /// </summary>
    public class SkillTests : IDisposable
    {
        /// <summary>
        /// Built per test instance, so each test starts from the same new character and world.
        /// </summary>
        readonly ForestFixture forest = new ForestFixture();

        public void Dispose() => forest.Dispose();

        CharacterData character => forest.Character;

        static Skills OpenSkills(string panel)
        {
            // K is pressed and released with a step after each before the panel is chosen.
            Input.Press(KeyCode.K);
            Engine.Step();
            Input.Release(KeyCode.K);
            Engine.Step();
            Skills skills = UnityEngine.Object.FindObjectOfType<Skills>();
            skills.EnablePanel(skills.transform.Find(panel));
            Engine.Step();
            return skills;
        }

        static Transform Bar(string profession) => UnityEngine.Object.FindObjectOfType<ProfessionEXPBars>().transform.Find(profession + "Bar");

        static string TextOf(string name)
        {
            return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void ProfessionExpFillsTheBarAndALevelUpShowsAndGrantsAPoint()
        {
            Player.Instance.AddEXP(ProfessionType.Exploration, 40);
            Engine.Run(1.2f);
            Transform bar = Bar("Exploration");
            // 40 of the 100 needed for level 2 fills the slider to 0.4.
            Assert.Equal(0.4f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("40/100", bar.Find("Progress").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("+40 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.False(GameObject.Find("LevelUp"));

            Player.Instance.AddEXP(ProfessionType.Exploration, 110);
            Engine.Run(1.2f);
            // 40 + 110 = 150: 100 reaches level 2, and the 50 left over fills 0.25 of the next
            // level, which so needs 200.
            Assert.Equal(0.25f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("2", bar.Find("Level").GetComponent<TextMeshProUGUI>().text);
            // The EXP label sums both gains while the bar stays up: 40 + 110 = 150.
            Assert.Equal("+150 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Level 2 Exploration!", TextOf("LevelUp"));
            // The level-up grants a point, and the Artisanry panel shows it.
            Assert.True(Skills.AvailableSkillPoint(ProfessionType.Exploration));
            Skills skills = OpenSkills("ArtisanryPanel");
            Assert.Equal("Skill Points: 1", skills.transform.Find("ArtisanryPanel/SkillPoints").GetComponent<TextMeshProUGUI>().text);

            // After a long enough stretch without EXP, the bar hides its slider.
            Engine.Run(50f);
            Assert.False(bar.Find("Slider").gameObject.activeSelf);
        }

        [Fact]
        public void UnlockingANodeWithASkillPointChangesItsStat()
        {
            // 100 Combat EXP is one level, so one point.
            Player.Instance.AddEXP(ProfessionType.Combat, 100);
            OpenSkills("CombatPanel");
            Assert.Equal(0f, Player.Instance.GetStat(StatType.FlatDamage));

            Assert.True(EventSystem.Click(GameObject.Find("Combat1c_node")));
            Engine.Step();
            // Combat1c spends the point and adds 2 flat damage.
            Assert.Equal(2f, Player.Instance.GetStat(StatType.FlatDamage));
            Assert.True(character.Professions[ProfessionType.Combat].GetNode("Combat1c"));
            Assert.Equal("Skill Points: 0", TextOf("SkillPoints"));
            Assert.False(GameObject.Find("Backdrop1"));

            // The point is spent: a second node stays locked.
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            // With no point left, the tier-2 click changes nothing: accuracy stays 0.
            Assert.Equal(0f, Player.Instance.GetStat(StatType.Accuracy));
        }

        [Fact]
        public void AHigherTierNodeNeedsTheTierBelowUnlocked()
        {
            // 300 EXP is 100 to level 2 plus 200 to level 3, so two points.
            Player.Instance.AddEXP(ProfessionType.Combat, 300);
            OpenSkills("CombatPanel");
            Assert.True(GameObject.Find("Backdrop1"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            // Combat2b is refused while no tier-1 node is unlocked, even with points left.
            Assert.Equal(0f, Player.Instance.GetStat(StatType.Accuracy));

            // The two clicks have no step between them; the single step after is enough for both.
            EventSystem.Click(GameObject.Find("Combat1c_node"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            // With Combat1c unlocked, the second point opens Combat2b for 0.35 accuracy.
            Assert.Equal(0.35f, Player.Instance.GetStat(StatType.Accuracy));
        }

        /// <summary>
        /// Hovers the spell slot until its dropdown opens, then presses the row of the spell.
        /// </summary>
        static void PickSpell(int slot, int row)
        {
            EventSystem.Hover(GameObject.Find("SpellSlot" + slot));
            // 0.6 seconds of hovering opens the dropdown before its row is clicked.
            Engine.Run(0.6f);
            EventSystem.Click(GameObject.Find("SpellSelection" + slot).transform.GetChild(row).gameObject);
            Engine.Step();
        }

        [Fact]
        public void TheFirstCombatNodeTeachesTheFireballWhichTheSpellSlotHoldsAndZCasts()
        {
            EnemyAI enemy = UnityEngine.Object.FindObjectOfType<EnemyAI>();
            // 4 units to the enemy's left, level with it.
            Player.Instance.SetPosition(new Vector2(enemy.transform.position.x - 4f, enemy.transform.position.y));
            // Rows: fireball (Combat1a), chain lightning, fire beam, rain cloud, earthquake, vaccuumulus.
            PickSpell(1, 0);
            Input.Press(KeyCode.Z);
            Engine.Run(0.1f);
            Input.Release(KeyCode.Z);
            Engine.Run(1f);
            // The fireball is not learned yet, so Z casts nothing and mana stays at 100.
            Assert.Equal(100f, Player.Instance.Mana, 0);

            Player.Instance.AddEXP(ProfessionType.Combat, 100);
            OpenSkills("CombatPanel");
            EventSystem.Click(GameObject.Find("Combat1a_node"));
            Engine.Step();
            Input.Press(KeyCode.E);
            Engine.Step();
            Input.Release(KeyCode.E);
            Engine.Step();
            PickSpell(1, 0);
            // A locked row does nothing to the other slot.
            PickSpell(2, 1);
            // Aims the mouse at the enemy, so the cast has a target.
            Input.mousePosition = Camera.main.WorldToScreenPoint(enemy.transform.position);
            foreach (KeyCode key in new[] { KeyCode.Z, KeyCode.X })
            {
                Input.Press(key);
                Engine.Run(0.1f);
                Input.Release(key);
                Engine.Run(1f);
            }
            // Only the fireball from Z costs mana, 100 - 10 = 90; the locked row left X with
            // nothing to cast.
            Assert.Equal(90f, Player.Instance.Mana, 0);
        }
    }
}
