/*
 * Runs world setup and the nightly updates. SetupWorld places every scene's pre-placed
 * decorations, spawns starting forage and trees, generates merchants and bulletin tasks, rolls
 * rain, sets the "setupworld" world flag and updates mail. UpdateWorldForOverNight refreshes
 * forage, merchants, rain, water, decorations and mine unlocks. UpdateCharacterOvernight advances
 * the player's quests, regenerates daily tasks, resets weekly flags every seventh day, and updates
 * mail, animals and shops.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wish
{
    public class WorldController : SingletonBehaviour<WorldController>
    {
        public void SetupWorld()
        {
            SetPrePlacedDecorations();
            SingletonBehaviour<FoliageManager>.Instance.SpawnInitialForageables();
            SingletonBehaviour<FoliageManager>.Instance.SpawnInitialTrees();
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateTravelingMerchants();
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.SunHaven);
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.Nelvari);
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.Withergate);
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateWeeklyBarracksTasks();
            SingletonBehaviour<FoliageManager>.Instance.SpawnForageablesOvernight();

            DayCycle.RollForRain();

            // The flag is written only after all the setup calls above have run; SetupWorld does
            // not check it itself.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("setupworld", true, true);
            SingletonBehaviour<MailManager>.Instance.UpdateMailForDay();

            Debug.Log("Setup World");
        }

        /// <summary>
        /// Static; places each spot's id at its position in the scene whose key it is listed under,
        /// across every scene in the dictionary.
        /// </summary>
        public static void SetPrePlacedDecorations()
        {
            foreach (KeyValuePair<int, SceneSettings> scene in SceneSettingsManager.Instance.sceneDictionary)
            {
                foreach (DecorationSpot spot in scene.Value.prePlacedDecorations)
                {
                    SingletonBehaviour<GameManager>.Instance.SetDecorationSubTile(
                       new Vector3Int(spot.position.x, spot.position.y, spot.position.z),
                       spot.id,
                       scene.Key,
                       null,
                       true,
                       true,
                       false,
                       true,
                       false
                       );
                }
            }
        }

        public void UpdateWorldForOverNight()
        {
            Debug.Log("Updating world overnight");

            SingletonBehaviour<FoliageManager>.Instance.SpawnForageablesOvernight();

            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateTravelingMerchants();
            // Rain is rolled before the water and decoration updates run.
            DayCycle.RollForRain();
            SingletonBehaviour<GameManager>.Instance.UpdateWaterOvernight();
            SingletonBehaviour<GameManager>.Instance.UpdateDecorationsOvernight();
            MineGenerator2.RemoveTempUnlocks();
        }

        public void UpdateCharacterOvernight()
        {
            //ENDGAME QUEST
            if (Player.Instance.QuestList.HasQuest("TheSunDragonsProtection8Quest"))
            {
                // Adds one per night, capped at 2: 0, 1, 2, 2.
                Quest endGameThing = Player.Instance.QuestList.GetQuest("TheSunDragonsProtection8Quest");
                float currentProgress = endGameThing.GetProgress("waitForElios");
                endGameThing.SetProgress("waitForElios", Mathf.Min(currentProgress + 1, 2));
            }
            //QUESTS
            foreach (QuestBundle bundle in Player.Instance.QuestList.questLog.Values.ToList())
            {
                Quest quest = bundle.quest;
                float progress = quest.GetProgress("Days");
                // progress keeps the value from before this increment, and the expiry check uses
                // it.
                quest.SetProgress("Days", progress + 1);

                // With daysToDo 3, old values 0, 1 and 2 keep the quest and the fourth night, at
                // 3, abandons it; daysToDo 0 never expires.
                if (quest.questAsset.daysToDo > 0 && progress >= quest.questAsset.daysToDo)
                {
                    Player.Instance.QuestList.AbandonQuest(quest.questAsset.name);
                }
            }





            //UPDATING DAILIES /// CONTRACTS
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.SunHaven);
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.Nelvari);
            SingletonBehaviour<BulletinBoardManager>.Instance.GenerateDailyTasks(BulletinBoardType.Withergate);
            // True on days 1, 8, 15 and so on, when the weekly flags and barracks tasks reset.
            if(DayCycle.Day % 7 == 1)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("UsedEliosWater", false);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("UsedWishingwell", false);
                SingletonBehaviour<BulletinBoardManager>.Instance.GenerateWeeklyBarracksTasks();
            }

            SingletonBehaviour<MailManager>.Instance.UpdateMailForDay();
            SingletonBehaviour<NPCManager>.Instance.UpdateAnimalsOvernight();
            SingletonBehaviour<SaleManager>.Instance.ResetShops();

            // Called every night, whatever state the quest is in.
            Player.Instance.QuestList.CompleteQuest("Intro3Quest", null);
        }
    }
}
