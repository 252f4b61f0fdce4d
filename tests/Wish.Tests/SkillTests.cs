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
    public class SkillTests : PlayerSceneTest
    {
        public SkillTests() : base(PlayerScene.TestName)
        {
        }

        static Skills OpenSkills(string panel)
        {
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
            Assert.Equal(0.4f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("40/100", bar.Find("Progress").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("+40 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.False(GameObject.Find("LevelUp"));

            Player.Instance.AddEXP(ProfessionType.Exploration, 110);
            Engine.Run(1.2f);
            Assert.Equal(0.25f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("2", bar.Find("Level").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("+150 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Level 2 Exploration!", TextOf("LevelUp"));
            Assert.True(Skills.AvailableSkillPoint(ProfessionType.Exploration));
            Skills skills = OpenSkills("ArtisanryPanel");
            Assert.Equal("Skill Points: 1", skills.transform.Find("ArtisanryPanel/SkillPoints").GetComponent<TextMeshProUGUI>().text);

            Engine.Run(50f);
            Assert.False(bar.Find("Slider").gameObject.activeSelf);
        }

        [Fact]
        public void UnlockingANodeWithASkillPointChangesItsStat()
        {
            Player.Instance.AddEXP(ProfessionType.Combat, 100);
            OpenSkills("CombatPanel");
            Assert.Equal(0f, Player.Instance.GetStat(StatType.FlatDamage));

            Assert.True(EventSystem.Click(GameObject.Find("Combat1c_node")));
            Engine.Step();
            Assert.Equal(2f, Player.Instance.GetStat(StatType.FlatDamage));
            Assert.True(character.Professions[ProfessionType.Combat].GetNode("Combat1c"));
            Assert.Equal("Skill Points: 0", TextOf("SkillPoints"));
            Assert.False(GameObject.Find("Backdrop1"));

            // The point is spent: a second node stays locked.
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0f, Player.Instance.GetStat(StatType.Accuracy));
        }

        [Fact]
        public void AHigherTierNodeNeedsTheTierBelowUnlocked()
        {
            Player.Instance.AddEXP(ProfessionType.Combat, 300);
            OpenSkills("CombatPanel");
            Assert.True(GameObject.Find("Backdrop1"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0f, Player.Instance.GetStat(StatType.Accuracy));

            EventSystem.Click(GameObject.Find("Combat1c_node"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0.35f, Player.Instance.GetStat(StatType.Accuracy));
        }
    }
}
