/*
 * Drives the skill-tree screen for four professions and rebuilds it from the save every LateUpdate
 * while enabled. For each panel, UpdateProfession collects its SkillNode children and stamps their
 * profession. It creates any missing Profession or node entry, restores each node's state, and
 * counts spent points into the static skillPointsUsed, which AvailableSkillPoint reads. After the
 * refresh, a help notification is sent if any profession has a spare point and cleared otherwise.
 * EnablePanel shows one panel and highlights its tab, and level-up events write per-level progress
 * flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class Skills : MonoBehaviour
    {
        [SerializeField]
        SkillTree _combatPanel;
        [SerializeField]
        SkillTree _farmingPanel;
        [SerializeField]
        SkillTree _miningPanel;
        [SerializeField]
        SkillTree _artisanryPanel;

        [SerializeField]
        List<Image> skillButtons;
        [SerializeField]
        Sprite activeButton;
        [SerializeField]
        Sprite unactiveButton;

        public Dictionary<ProfessionType, SkillNode[]> _professionNodeDictionary = new Dictionary<ProfessionType, SkillNode[]>();
        /// <summary>
        /// Static so SkillNode clicks can check points through AvailableSkillPoint; each refresh
        /// resets a profession's count to 0 before recounting.
        /// </summary>
        public static Dictionary<ProfessionType, int> skillPointsUsed = new Dictionary<ProfessionType, int>();

        void OnEnable()
        {
            CharacterData.onLevelUp += SendSkillPointNotification;
            CharacterData.onLevelUp += SetLevelProgress;
        }

        void OnDisable()
        {
            CharacterData.onLevelUp -= SendSkillPointNotification;
            CharacterData.onLevelUp -= SetLevelProgress;
        }
        /// <summary>
        /// Fills both dictionaries before any node can be clicked, then opens on the panel used for
        /// Exploration.
        /// </summary>
        void Awake()
        {
            UpdateProfessions();
            EnablePanel(_artisanryPanel.transform);
        }

        /// <summary>
        /// Re-reads the save every frame, so a node clicked this frame shows its new state and
        /// point count on the next refresh.
        /// </summary>
        void LateUpdate()
        {
            if (isActiveAndEnabled)
                UpdateProfessions();
        }

        void UpdateProfessions()
        {
            UpdateProfession(ProfessionType.Combat, _combatPanel);
            UpdateProfession(ProfessionType.Farming, _farmingPanel);
            UpdateProfession(ProfessionType.Mining, _miningPanel);
            // The Exploration profession is shown on _artisanryPanel.
            UpdateProfession(ProfessionType.Exploration, _artisanryPanel);

            // AvailableSkillPoint indexes Professions and skillPointsUsed directly, so every enum
            // value reached here needs entries in both.
            foreach (ProfessionType type in System.Enum.GetValues(typeof(ProfessionType)))
            {
                if (AvailableSkillPoint(type))
                {
                    // Returns at the first profession with a spare point, so only one notification
                    // is sent and it is not then disabled.
                    HelpNotification.Instance.SendNotification("You have unspent skill points, Press [K] to open the skill tree!", 10);
                    return;
                }
            }

            HelpNotification.Instance.DisableNotification(10);
        }

        void UpdateProfession(ProfessionType profession, SkillTree panel)
        {
            _professionNodeDictionary[profession] = panel.GetComponentsInChildren<SkillNode>();

            skillPointsUsed[profession] = 0;

            foreach (var node in _professionNodeDictionary[profession])
            {
                node.profession = profession;

                // Creates the Profession entry on the first node only; later nodes find it
                // present.
                if (!SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions.ContainsKey(profession))
                    SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession] = new Profession();

                //Update node status from the GameSave.
                if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].Nodes.ContainsKey(node.nodeName.GetStableHashCode()))
                {
                    node.SetActive(SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].GetNode(node.nodeName), false);
                }
                else //Fresh start
                {
                    // Nodes not yet in the save are registered as locked under the stable hash of
                    // nodeName.
                    SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].Nodes.Add(node.nodeName.GetStableHashCode(), false);
                    node.SetActive(false, false);
                }

                //Update how many spent skill points
                if (node.active)
                    skillPointsUsed[profession]++;
            }

            panel.UpdateLevelText(SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].level);
            // Level 5 with 2 nodes active shows 5 - 2 - 1 = 2 points.
            panel.UpdateSkillPointText(SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].level - skillPointsUsed[profession] - 1); //-1 as you can get skill points by level up from 0 -> 1
            panel.SetTier(profession);
        }

        public void EnablePanel(Transform panel)
        {
            _combatPanel.gameObject.SetActive(_combatPanel.transform == panel);
            _farmingPanel.gameObject.SetActive(_farmingPanel.transform == panel);
            _miningPanel.gameObject.SetActive(_miningPanel.transform == panel);
            _artisanryPanel.gameObject.SetActive(_artisanryPanel.transform == panel);

            // Button order is Farming, Artisanry, Mining, Combat, which differs from the order the
            // panels are declared in.
            skillButtons[0].sprite = _farmingPanel.transform == panel ? activeButton : unactiveButton;
            skillButtons[1].sprite = _artisanryPanel.transform == panel ? activeButton : unactiveButton;
            skillButtons[2].sprite = _miningPanel.transform == panel ? activeButton : unactiveButton;
            skillButtons[3].sprite = _combatPanel.transform == panel ? activeButton : unactiveButton;
        }

        /// <summary>
        /// Returns true if there's one or more available skill point.
        /// </summary>
        public static bool AvailableSkillPoint(ProfessionType profession)
        {
            // Uses the same level - used - 1 formula as the panel text: level 3 with 1 used gives
            // 1 and returns true, while level 1 with none used gives 0 and returns false.
            return (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].level - skillPointsUsed[profession] - 1) >= 1;
        }

        void SendSkillPointNotification(ProfessionType profession, int level)
        {
            SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("SpentSkillpoint");
        }

        /// <summary>
        /// Level 3 sets "&lt;profession&gt;Level1" to "Level3" true and Level4 to Level20 false; a
        /// level above 20 sets every flag up to that level true.
        /// </summary>
        void SetLevelProgress(ProfessionType profession, int level)
        {
            for (int i = 1; i <= level; i++)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter($"{profession}Level{i}", true);
            }
            for (int i = level + 1; i <= 20; i++)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter($"{profession}Level{i}", false);
            }
        }
    }
}
