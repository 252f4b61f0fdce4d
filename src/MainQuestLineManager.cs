/*
 * Starts main-quest cutscenes and advances the first intro quest from gameplay events. Awake
 * subscribes to level-ups and finished sleeps for the object's whole life, while OnEnable and
 * OnDisable add and remove the watering and planting handlers as the component is switched on and
 * off. Each handler checks quest state on the player's quest list and, for the cutscenes, a
 * per-character save flag before it acts. The credits cutscene is only started through
 * PlayCredits.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public class MainQuestLineManager : SingletonBehaviour<MainQuestLineManager>
    {
        [SerializeField]
        private Cutscene part2Cutscene;
        [SerializeField]
        private Cutscene timeOfNeedCutscene;
        [SerializeField]
        private Cutscene creditsCutscene;

        private void Awake()
        {
            // The profession argument is dropped, so a level-up in any profession counts toward
            // the part 2 check.
            CharacterData.onLevelUp += (ProfessionType profession, int level) => { CheckToStartPart2(level); };
            Player.onCompleteSleep += OnCompleteSleep;
        }

        private void OnEnable()
        {
            WateringCan.onWater += OnWater;
            Crop.onCropWatered += OnWater;
            Seeds.onPlant += OnPlantSeeds;
        }

        private void OnDisable()
        {
            WateringCan.onWater -= OnWater;
            Crop.onCropWatered -= OnWater;
            Seeds.onPlant -= OnPlantSeeds;
        }

        /// <summary>
        /// Called by both the watering-can event and the crop-watered event, and each call adds one
        /// to the quest's "water" progress. Only crop ID 12000 counts, and only while Intro1Quest
        /// is on the list.
        /// </summary>
        private void OnWater(int cropID)
        {
            if (cropID == 12000 && Player.Instance.QuestList.HasQuest("Intro1Quest"))
            {
                Quest quest = Player.Instance.QuestList.GetQuest("Intro1Quest");
                quest.SetProgress("water", quest.GetProgress("water") + 1);
            }
        }

        private void OnPlantSeeds(int cropID)
        {
            if (cropID == 12000 && Player.Instance.QuestList.HasQuest("Intro1Quest"))
            {
                Quest quest = Player.Instance.QuestList.GetQuest("Intro1Quest");
                quest.SetProgress("plant", quest.GetProgress("plant") + 1);
            }
        }

        private void OnCompleteSleep()
        {
            // The flag is checked first, so the cutscene is only considered while the flag is
            // unset, and then only after the quest has been completed.
            if (!GameSave.Instance.GetProgressBoolCharacter("TimeOfNeedCutscene1"))
            {
                if (Player.Instance.QuestList.HasQuestAndCompletedQuest("TheSunDragonsProtection8Quest"))
                {
                    timeOfNeedCutscene.Begin();
                }
            }
        }

        private void CheckToStartPart2(int level)
        {
            // For example, reaching level 5 in any profession while holding
            // TheSunDragonsProtection3Quest, with the cutscene flag unset, starts part 2. Level 4
            // does nothing, and level 6 still qualifies if the flag is unset.
            if (level >= 5 && !GameSave.Instance.GetProgressBoolCharacter("TheSunDragonsProtectionCutscene1"))
            {
                if (Player.Instance.QuestList.HasQuest("TheSunDragonsProtection3Quest"))
                {
                    StartPart2();
                }
            }
        }

        private void StartPart2()
        {
            part2Cutscene.Begin();
        }

        /// <summary>
        /// Odin draws this as an Inspector button, so the credits can be started by hand.
        /// </summary>
        [Button]
        public void PlayCredits()
        {
            creditsCutscene.Begin();
        }
    }
}
