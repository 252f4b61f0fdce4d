/*
 * Picks the daily tasks for each bulletin board type and the weekly barracks commission, and
 * stores them as quest names in character progress; it also picks the two traveling merchant
 * slots. Each pick goes through GenerateViableTask, which draws a random quest that is not already
 * chosen, not already in the player's quest list, and whose progress requirements are all met.
 * GetTask and GetBarracksTask read the stored names back and regenerate when nothing is stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Sirenix.Utilities;
using QFSW.QC;

namespace Wish
{
    public class BulletinBoardManager : SingletonBehaviour<BulletinBoardManager>
    {
        [SerializeField]
        private List<QuestAsset> sunHavenBulletinBoardQuests;

        [SerializeField]
        private List<QuestAsset> withergateBulletinBoardQuests;

        [SerializeField]
        private List<QuestAsset> nelvariBulletinBoardQuests;

        [SerializeField]
        private List<QuestAsset> barracksCommissionQuests;

        private List<QuestAsset> currentSunHavenTasks;

        private List<QuestAsset> currentBarracksTasks;

        /// <summary>
        /// Generation reads the player's quest list, so when Player.Instance is not ready it waits
        /// for OnPlayerInitializedAsOwner.
        /// </summary>
        private void Start()
        {
            if (Player.Instance)
            {
                GenerateDailyTasks(BulletinBoardType.SunHaven);
                GenerateDailyTasks(BulletinBoardType.Nelvari);
                GenerateDailyTasks(BulletinBoardType.Withergate);
            }
            else 
            {
                Player.OnPlayerInitializedAsOwner += () =>
                {
                    GenerateDailyTasks(BulletinBoardType.SunHaven);
                    GenerateDailyTasks(BulletinBoardType.Nelvari);
                    GenerateDailyTasks(BulletinBoardType.Withergate);
                };
            }
        }

        /// <summary>
        /// Chooses two different values from 1 to 3, since Random.Range's integer upper bound is
        /// exclusive, and stores them as world ints "travelingmerchant0" and "travelingmerchant1".
        /// </summary>
        public void GenerateTravelingMerchants()
        {
            int exclude = -1;

            for(int i = 0; i < 2; i++)
            {
                int index;
                // For example, if slot 0 drew 2, exclude becomes 2 and slot 1 redraws until it
                // gets 1 or 3; for slot 0, exclude is -1, so any draw is kept.
                do
                {
                    index = UnityEngine.Random.Range(1, 4);
                }
                while (index == exclude);
                if(i == 0)
                {
                    exclude = index;
                }

                SingletonBehaviour<GameSave>.Instance.SetProgressIntWorld($"travelingmerchant{i}", index, true);
            }
        }

        public void GenerateDailyTasks(BulletinBoardType boardType)
        {
            // A new pick clears both "Accepted<board>Task" flags, so earlier acceptances do not
            // carry over to the new tasks.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Accepted" + boardType + "Task" + 0, false);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Accepted" + boardType + "Task" + 1, false);

            // Until the character has "BulletinBoardCutscene2", the Sun Haven board gets two fixed
            // quests by name; the other boards always draw at random.
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("BulletinBoardCutscene2") && boardType == BulletinBoardType.SunHaven)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter(boardType + "Task" + 0, "FireCrystalDeliveryQuest");
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter(boardType + "Task" + 1, "PracticeApplesQuest");
            }
            else
            {

                // Any type other than Withergate or Nelvari, Barracks included, draws from the Sun
                // Haven pool.
                List<QuestAsset> allPossibleTask = boardType == BulletinBoardType.Withergate ? withergateBulletinBoardQuests
                    : boardType == BulletinBoardType.Nelvari ? nelvariBulletinBoardQuests
                    : sunHavenBulletinBoardQuests;

                // Replaces this board's picked list with an empty one, so the exclusion check
                // spans only the new pair.
                List<QuestAsset> currentTasks = this.currentTasks[boardType] = new List<QuestAsset>();

                QuestAsset task1 = GenerateViableTask(ref allPossibleTask, ref currentTasks);
                // Adding task1 before the second draw keeps task2 from repeating it; when a draw
                // finds nothing, a null name is stored through ?.
                currentTasks.Add(task1);
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter(boardType + "Task" + 0, task1?.name);

                QuestAsset task2 = GenerateViableTask(ref allPossibleTask, ref currentTasks);
                currentTasks.Add(task2);
                SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter(boardType + "Task" + 1, task2?.name);

            }
        }

        /// <summary>
        /// For each board type, the quests picked in its latest GenerateDailyTasks call.
        /// </summary>
        private Dictionary<BulletinBoardType, List<QuestAsset>> currentTasks = new Dictionary<BulletinBoardType, List<QuestAsset>>();

        /// <summary>
        /// Tries candidates in shuffled order over a copy of the list, and keeps the first one that
        /// is not already picked, is not in the player's quest list, and has every character and
        /// world progress requirement set. Null when none does.
        /// </summary>
        private QuestAsset GenerateViableTask(ref List<QuestAsset> possibleQuestList, ref List<QuestAsset> currentQuests)
        {
            // Works through shuffled indices into a copy, so the serialized pool keeps its order
            // and each candidate is tried at most once; an empty pool returns null.
            List<QuestAsset> allPossibleTask = possibleQuestList.ToList();

            List<int> random = Enumerable.Range(0, allPossibleTask.Count).ToList();
            Utilities.Shuffle(random);

            QuestAsset taskQuest = null;

            foreach (int boardIndex in random)
            {
                QuestAsset candidate = allPossibleTask[boardIndex];

                if (!currentQuests.Contains(candidate) && !Player.Instance.QuestList.HasQuest(candidate.name))
                {
                    bool requirementsMet = true;

                    // Character requirements are checked first; once one fails, the world
                    // requirements are skipped and the candidate is rejected.
                    foreach(var requirements in candidate.characterProgressRequirements)
                    {
                        if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(requirements.progressID))
                        {
                            requirementsMet = false;
                            break;
                        }
                    }

                    if (requirementsMet)
                    {
                        foreach (var requirements in candidate.worldProgressRequirements)
                        {
                            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld(requirements.progressID))
                            {
                                requirementsMet = false;
                                break;
                            }
                        }
                    }

                    if (requirementsMet)
                    {
                        taskQuest = candidate;
                        break;
                    }
                }
            }

            return taskQuest;
        }

        public void GenerateWeeklyBarracksTasks()
        {
            // Clears the "barrackstask" bool before picking; the chosen name is stored under the
            // same key as a string.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("barrackstask", false);

            currentBarracksTasks = new List<QuestAsset>();
            // currentBarracksTasks is empty here, so this pick excludes only quests the player
            // already has or whose requirements are unmet.
            QuestAsset taskQuest = GenerateViableTask(ref barracksCommissionQuests, ref currentBarracksTasks);
            currentBarracksTasks.Add(taskQuest);
            SingletonBehaviour<GameSave>.Instance.SetProgressStringCharacter("barrackstask", taskQuest?.name);
        }

        public QuestAsset GetTask(int taskNum, BulletinBoardType boardType)
        {
            string storedString = SingletonBehaviour<GameSave>.Instance.GetProgressStringCharacter(boardType + "Task" + taskNum);

            // Regenerating here rewrites both tasks of this board and clears its accepted flags,
            // not only the one asked for.
            if (storedString.IsNullOrWhitespace())
            {
                GenerateDailyTasks(boardType);
                storedString = SingletonBehaviour<GameSave>.Instance.GetProgressStringCharacter(boardType + "Task" + taskNum);
            }

            return SingletonBehaviour<QuestManager>.Instance.GetQuest(storedString);
        }

        public QuestAsset GetBarracksTask()
        {
            string storedString = SingletonBehaviour<GameSave>.Instance.GetProgressStringCharacter("barrackstask");

            if (storedString.IsNullOrWhitespace())
            {
                GenerateWeeklyBarracksTasks();
                storedString = SingletonBehaviour<GameSave>.Instance.GetProgressStringCharacter("barrackstask");
            }

            return SingletonBehaviour<QuestManager>.Instance.GetQuest(storedString);
        }

    }
}
