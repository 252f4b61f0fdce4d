using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The plainest working form of the combat, spell, skill-tree and profession prefabs: which
    /// objects, which components and which serialized fields are set. Art gets blank placeholders.
    /// </summary>
    public static class CombatPrefabs
    {
        /// <summary>
        /// The skill nodes each tree shows: every node the game's code reads, its tier the digit
        /// in its name.
        /// </summary>
        static readonly Dictionary<ProfessionType, string[]> Nodes = new Dictionary<ProfessionType, string[]>
        {
            { ProfessionType.Combat, new[] { "Combat1a", "Combat1b", "Combat1c", "Combat1d", "Combat2a", "Combat2b", "Combat2d", "Combat3a", "Combat3b", "Combat3d", "Combat4a", "Combat4b", "Combat4d", "Combat5a", "Combat5c", "Combat6a", "Combat6c" } },
            { ProfessionType.Farming, new[] { "Farming1b", "Farming1c", "Farming2c", "Farming3a", "Farming3b", "Farming3c", "Farming4a", "Farming4b", "Farming5b", "Farming5c", "Farming6a", "Farming7b", "Farming7c", "Farming8a", "Farming8b" } },
            { ProfessionType.Mining, new[] { "Mining1c", "Mining2c", "Mining3a", "Mining4b", "Mining4c", "Mining5c", "Mining6a", "Mining7b", "Mining8c" } },
            { ProfessionType.Exploration, new[] { "Foraging1b", "Foraging2a", "Foraging2b", "Foraging2c", "Foraging3a", "Foraging3b", "Foraging3c", "Foraging4a", "Foraging4b", "Foraging4c", "Foraging5a", "Foraging6a", "Foraging6b", "Foraging7a", "Foraging7b", "Foraging7c", "Foraging8a", "Foraging8b", "Foraging8c" } }
        };

        /// <summary>
        /// The skill tree window: four profession panels of nodes, tier locks, level and point
        /// texts, and the four tab buttons (farming, artisanry, mining, combat) that switch panels.
        /// </summary>
        public static Skills SkillTree(Transform parent)
        {
            GameObject window = Child(parent, "SkillTree");
            Skills skills = window.AddComponent<Skills>();
            SkillTree combat = Panel(window.transform, "CombatPanel", ProfessionType.Combat);
            SkillTree farming = Panel(window.transform, "FarmingPanel", ProfessionType.Farming);
            SkillTree mining = Panel(window.transform, "MiningPanel", ProfessionType.Mining);
            SkillTree artisanry = Panel(window.transform, "ArtisanryPanel", ProfessionType.Exploration);
            Set(skills, "_combatPanel", combat);
            Set(skills, "_farmingPanel", farming);
            Set(skills, "_miningPanel", mining);
            Set(skills, "_artisanryPanel", artisanry);
            Set(skills, "activeButton", BlankSprite());
            Set(skills, "unactiveButton", BlankSprite());
            List<Image> buttons = new List<Image>();
            foreach (SkillTree panel in new[] { farming, artisanry, mining, combat })
            {
                GameObject tab = Child(window.transform, panel.name + "Tab");
                buttons.Add(tab.AddComponent<Image>());
                Transform target = panel.transform;
                tab.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => skills.EnablePanel(target));
            }
            Set(skills, "skillButtons", buttons);
            return skills;
        }

        static SkillTree Panel(Transform parent, string name, ProfessionType profession)
        {
            GameObject panelObject = Child(parent, name);
            SkillTree tree = panelObject.AddComponent<SkillTree>();
            Set(tree, "_levelTMP", Text(panelObject.transform, "Level"));
            Set(tree, "_skillPointsTMP", Text(panelObject.transform, "SkillPoints"));
            List<GameObject> backdrops = new List<GameObject>();
            List<GameObject> locks = new List<GameObject>();
            int tiers = 0;
            foreach (string nodeName in Nodes[profession])
            {
                tiers = Math.Max(tiers, nodeName[nodeName.Length - 2] - '0');
            }
            for (int i = 0; i < tiers; i++)
            {
                backdrops.Add(Child(panelObject.transform, "Backdrop" + i));
                locks.Add(Child(panelObject.transform, "Lock" + i));
            }
            Set(tree, "_backdrops", backdrops);
            Set(tree, "_locks", locks);
            foreach (string nodeName in Nodes[profession])
            {
                GameObject nodeObject = Child(panelObject.transform, nodeName + "_node");
                SkillNode node = nodeObject.AddComponent<SkillNode>();
                node.nodeName = nodeName;
                node.nodeTitle = nodeName;
                node.tier = nodeName[nodeName.Length - 2] - '0';
                node.profession = profession;
                Set(node, "rarityBackground", Child(nodeObject.transform, "Rarity").AddComponent<Image>());
                Set(node, "_skillImage", Child(nodeObject.transform, "Icon").AddComponent<Image>());
            }
            return tree;
        }

        /// <summary>
        /// The profession EXP bars, one per profession in the enum's order, each with its slider,
        /// level, "+N xp" and progress texts.
        /// </summary>
        public static ProfessionEXPBars ExpBars(Transform parent)
        {
            GameObject barsObject = Child(parent, "ProfessionEXPBars");
            List<ProfessionBarInfo> bars = new List<ProfessionBarInfo>();
            foreach (ProfessionType profession in Enum.GetValues(typeof(ProfessionType)))
            {
                GameObject barObject = Child(barsObject.transform, profession + "Bar");
                ProfessionBarInfo bar = barObject.AddComponent<ProfessionBarInfo>();
                bar.slider = Child(barObject.transform, "Slider").AddComponent<Slider>();
                bar.levelTMP = Text(barObject.transform, "Level");
                bar.expTMP = Text(barObject.transform, "EXP");
                bar.currentEXPTMP = Text(barObject.transform, "Progress");
                bars.Add(bar);
            }
            ProfessionEXPBars expBars = barsObject.AddComponent<ProfessionEXPBars>();
            Set(expBars, "professionEXPBars", bars);
            return expBars;
        }

        /// <summary>
        /// The "Level n Profession!" banner.
        /// </summary>
        public static ProfessionLevelup LevelUpBanner(Transform parent)
        {
            GameObject bannerObject = Child(parent, "ProfessionLevelup");
            CanvasGroup group = bannerObject.AddComponent<CanvasGroup>();
            TextMeshProUGUI text = Text(bannerObject.transform, "LevelUp");
            ProfessionLevelup banner = bannerObject.AddComponent<ProfessionLevelup>();
            Set(banner, "levelUpTMP", text);
            Set(banner, "canvasGroup", group);
            return banner;
        }

        static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        static TextMeshProUGUI Text(Transform parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16);
        }

        /// <summary>
        /// Sets a private serialized field, as the editor's inspector does.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
