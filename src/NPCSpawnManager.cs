/*
 * Spawns temporary quest NPCs during set hours and removes them outside those hours. On scene load
 * and on each hour change, an entry's NPC appears if the player holds its quest and at least a day
 * has passed since the quest's "start" progress. The NPC's dialogue lets the player complete the
 * quest and begin a cutscene. npcs maps each entry to its spawned NPC so no entry spawns twice,
 * and OnDisable destroys whatever is still spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.Serialization;
using System;

namespace Wish
{
    public class NPCSpawnManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        [SerializeField]
        private List<NPCSpawnInfo> npcSpawnInfos = new();

        /// <summary>
        /// Keyed by the NPCSpawnInfo instances themselves; an entry is absent until its NPC spawns
        /// and is removed again on despawn.
        /// </summary>
        private Dictionary<NPCSpawnInfo, NPCAI> npcs = new();

        private void OnEnable()
        {
            DayCycle.OnHourChange += SpawnNPC;
            DayCycle.OnHourChange += DespawnNPC;
        }

        private void OnDisable()
        {
            DayCycle.OnHourChange -= SpawnNPC;
            DayCycle.OnHourChange -= DespawnNPC;
            Player.Instance.RemovePauseObject("town");

            foreach(NPCSpawnInfo spawnInfo in npcSpawnInfos)
            {
                NPCAI npcAI = npcs.TryGetValue(spawnInfo, out NPCAI addedNPCAI) ? addedNPCAI : null;
                if (npcAI)
                {
                    SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(npcAI);
                }
            }
        }

        public void Initialize()
        {
            // Scene load behaves like an hour change at minute 0 of the current hour, so an NPC
            // whose window is already open appears at once.
            SpawnNPC(SingletonBehaviour<DayCycle>.Instance.Time.Hour, 0);
        }

        public int Order => 80;

        private void SpawnNPC(int hour, int minute)
        {
            foreach(NPCSpawnInfo spawnInfo in npcSpawnInfos)
            {
                NPCAI npcAI = npcs.TryGetValue(spawnInfo, out NPCAI addedNPCAI) ? addedNPCAI : null;
                // spawnTime is an inclusive hour range; with the default (10, 11), the NPC can
                // spawn at hours 10 and 11 and is removed by DespawnNPC at hour 12.
                if (!npcAI && hour >= spawnInfo.spawnTime.x && hour <= spawnInfo.spawnTime.y)
                {
                    // The quest's "start" progress is compared with the current day; for example,
                    // a quest started on day 5 lets the NPC appear from day 6.
                    if (Player.Instance.QuestList.HasQuest(spawnInfo.quest.name) && SingletonBehaviour<DayCycle>.Instance.Time.Day >= (Player.Instance.QuestList.GetQuest(spawnInfo.quest.name).GetProgress("start") + 1))
                    {
                        npcAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC(spawnInfo.npcName, spawnInfo.npcLocation.location);
                        // Recording the NPC makes later hour changes skip this entry until
                        // DespawnNPC removes it.
                        npcs[spawnInfo] = npcAI;
                        npcAI.FacingDirection = spawnInfo.npcDirection;
                        npcAI.QuestReadyToTurnIn(spawnInfo.quest.name);
                        
                        npcAI.OverrideDialogue(new DialogueNode()
                        {
                            dialogueText = new() { spawnInfo.npcDialogueText },

                            responses = new()
                            {
                                { 1, new Response() {
                                    responseText = () =>
                                    {
                                        return "<sprite=\"quest_assets\" index=0> I'm ready!";
                                    },
                                    action = () =>
                                    {
                                        // The ready answer completes the quest and begins the
                                        // entry's cutscene if one is set; the NPC itself is
                                        // removed only when its hour window ends.
                                        Player.Instance.QuestList.CompleteQuest(spawnInfo.quest.name);
                                        spawnInfo.cutscene?.Begin();
                                    }
                                } },
                                { 2, new Response() {
                                    responseText = () =>
                                    {
                                        return "I'm not ready yet.";
                                    },
                                    action = () =>
                                    {
                                        DialogueController.Instance.CancelDialogue(true);
                                    }
                                } },
                            }

                        });
                    }
                }
            }
        }

        private void DespawnNPC(int hour, int minute)
        {
            // NPCs are left in place while a cutscene runs; a later hour change outside the window
            // removes them.
            if(Cutscene.Active || Cutscene.WithinMultipartCutscene) { return; }

            foreach (NPCSpawnInfo spawnInfo in npcSpawnInfos)
            {
                NPCAI npcAI = npcs.TryGetValue(spawnInfo, out NPCAI addedNPCAI) ? addedNPCAI : null;
                if (npcAI)
                {
                    if(hour < spawnInfo.spawnTime.x || hour > spawnInfo.spawnTime.y)
                    {
                        SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(npcAI);
                        npcs.Remove(spawnInfo);
                    }
                }
            }
        }
    }

    [Serializable]
    public class NPCSpawnInfo
    {
        public string npcName;
        public PathDescription npcLocation;
        public string npcDialogueText;
        public QuestAsset quest;
        public Cutscene cutscene;
        public Direction npcDirection = Direction.South;
        /// <summary>
        /// x is the first hour and y the last, both inclusive, in which the NPC may be present.
        /// </summary>
        public Vector2Int spawnTime = new Vector2Int(10, 11);
    }
}
