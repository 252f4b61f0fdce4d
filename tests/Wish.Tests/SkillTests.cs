using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Wish;
using Xunit;

namespace Wish.Tests
{
    public class SkillTests : System.IDisposable
    {
        GameSave save;
        Skills skills;
        ProfessionEXPBars bars;
        SkillStats skillStats;

        public SkillTests()
        {
            Engine.Reset();
            using (Engine.Build())
            {
                save = new GameObject("GameSave").AddComponent<GameSave>();
                save.CurrentSave = new GameSaveData { characterData = new CharacterData(), worldData = new WorldData() };
                foreach (ProfessionType profession in System.Enum.GetValues(typeof(ProfessionType)))
                {
                    save.CurrentSave.characterData.Professions[profession] = new Profession();
                }
                GameObject prefabs = new GameObject("Prefabs");
                prefabs.AddComponent<Prefabs>();
                GameObject hint = Engine.Prefab("HelpTitle");
                HelpTitleNotification title = hint.AddComponent<HelpTitleNotification>();
                typeof(HelpTitleNotification).GetField("_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(title, hint.AddComponent<TextMeshProUGUI>());
                HelpNotification help = new GameObject("HelpNotification").AddComponent<HelpNotification>();
                typeof(HelpNotification).GetField("_notificationPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(help, title);

                Transform ui = new GameObject("UI").transform;
                skills = CombatPrefabs.SkillTree(ui);
                bars = CombatPrefabs.ExpBars(ui);
                CombatPrefabs.LevelUpBanner(ui);
                skillStats = new GameObject("SkillStats").AddComponent<SkillStats>();
            }
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        static string TextOf(string name)
        {
            return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void ProfessionExpFillsTheBarAndALevelUpShowsAndGrantsAPoint()
        {
            save.CurrentSave.characterData.AddExp(ProfessionType.Exploration, 40);
            Engine.Run(1.2f);
            Transform bar = bars.transform.Find("ExplorationBar");
            Assert.Equal(0.4f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("40/100", bar.Find("Progress").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("+40 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.False(GameObject.Find("LevelUp"));

            save.CurrentSave.characterData.AddExp(ProfessionType.Exploration, 110);
            Engine.Run(1.2f);
            Assert.Equal(0.25f, bar.Find("Slider").GetComponent<Slider>().value, 3);
            Assert.Equal("2", bar.Find("Level").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("+150 xp", bar.Find("EXP").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Level 2 Exploration!", TextOf("LevelUp"));
            Assert.True(Skills.AvailableSkillPoint(ProfessionType.Exploration));
            Assert.True(save.GetProgressBoolCharacter("ExplorationLevel2"));
            skills.EnablePanel(skills.transform.Find("ArtisanryPanel"));
            Engine.Step();
            Assert.Equal("Skill Points: 1", skills.transform.Find("ArtisanryPanel/SkillPoints").GetComponent<TextMeshProUGUI>().text);

            Engine.Run(50f);
            Assert.False(bar.Find("Slider").gameObject.activeSelf);
        }

        [Fact]
        public void UnlockingANodeWithASkillPointChangesItsStat()
        {
            save.CurrentSave.characterData.AddExp(ProfessionType.Combat, 100);
            skills.EnablePanel(skills.transform.Find("CombatPanel"));
            Engine.Step();
            Assert.Equal(0f, skillStats.GetStat(StatType.FlatDamage));

            Assert.True(EventSystem.Click(GameObject.Find("Combat1c_node")));
            Engine.Step();
            Assert.Equal(2f, skillStats.GetStat(StatType.FlatDamage));
            Assert.True(save.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode("Combat1c"));
            Assert.Equal("Skill Points: 0", TextOf("SkillPoints"));
            Assert.False(GameObject.Find("Backdrop1"));

            // The point is spent: a second node stays locked.
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0f, skillStats.GetStat(StatType.Accuracy));
        }

        [Fact]
        public void AHigherTierNodeNeedsTheTierBelowUnlocked()
        {
            save.CurrentSave.characterData.AddExp(ProfessionType.Combat, 300);
            skills.EnablePanel(skills.transform.Find("CombatPanel"));
            Engine.Step();
            Assert.True(GameObject.Find("Backdrop1"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0f, skillStats.GetStat(StatType.Accuracy));

            EventSystem.Click(GameObject.Find("Combat1c_node"));
            EventSystem.Click(GameObject.Find("Combat2b_node"));
            Engine.Step();
            Assert.Equal(0.35f, skillStats.GetStat(StatType.Accuracy));
        }
    }
}
