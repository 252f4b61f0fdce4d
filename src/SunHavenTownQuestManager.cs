/*
 * Runs the town scene's quest-driven NPCs and its movement blocker. On each scene load, Initialize
 * spawns temporary NPCs through NPCManager according to the player's quest list and GameSave
 * progress flags, sets the blocker and hides a guard once a world flag is set. OnEnable then ties
 * Lucia to the in-game hour through DayCycle.OnHourChange. The spawned NPCs get overridden
 * dialogue whose first response completes one quest, starts the next and then runs a cutscene or a
 * scene change. The NPCs are kept in fields so OnDisable can destroy them and drop the "town"
 * pause.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class SunHavenTownQuestManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        /// <summary>
        /// The asset's name is the quest key that SpawnLucia checks and marks as ready to turn in.
        /// </summary>
        [SerializeField]
        private QuestAsset journeyToDragonsMeet1;
        [SerializeField]
        private QuestAsset journeyToDragonsMeet2;
        /// <summary>
        /// Begun when the player accepts Lucia's offer, right after the quest hand-off.
        /// </summary>
        [SerializeField]
        private Cutscene journeyToDragonsMeetCutscene1;
        /// <summary>
        /// Hidden on load, or through UnlockTravelingMerchants, once the UnlockTravelingMerchants
        /// world flag is set.
        /// </summary>
        [SerializeField]
        private GameObject nathanielTalkingGuard;
        /// <summary>
        /// Waypoints that StopPlayer walks the player along before the guard speaks.
        /// </summary>
        [SerializeField]
        private List<PathDescription> resetPlayerSpot;
        /// <summary>
        /// Blocker object that SpawnGuard and SpawnNorthGuards switch on or off.
        /// </summary>
        [SerializeField]
        private GameObject stopPlayer;
        /// <summary>
        /// The NPC fields stay null until spawned. Unity's truth test also reports a destroyed
        /// object as false, so checks such as !lucia treat a destroyed NPC as absent.
        /// </summary>
        private NPCAI lucia;
        private NPCAI roza;
        private NPCAI raimi;
        private NPCAI nathaniel;

        public void Initialize()
        {
            // The current hour is passed in so Lucia can appear when the scene loads inside her
            // window. Otherwise she would only appear on the next hour event.
            SpawnLucia(SingletonBehaviour<DayCycle>.Instance.Time.Hour, 0);
            SpawnRozaForSunDragonsProtection4();
            SpawnRozaForSunDragonsProtection6();
            SpawnRozaForSunDragonsProtection8();
            // When the quest list does not hold RaimiIntroQuest, that name is passed to
            // QuestComplete. This happens on every scene load.
            if (!Player.Instance.QuestList.HasQuest("RaimiIntroQuest"))
            {
                Player.Instance.QuestList.QuestComplete("RaimiIntroQuest");
            }
            // Reached only when PrepareTheEventSquareQuest is neither held nor completed and the
            // UnlockTravelingMerchants world flag is unset.
            if (!Player.Instance.QuestList.HasQuestOrCompletedQuest("PrepareTheEventSquareQuest") && !SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("UnlockTravelingMerchants"))
            {
                SpawnNathaniel(SingletonBehaviour<DayCycle>.Instance.Time.Hour);
            }
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("UnlockTravelingMerchants"))
                nathanielTalkingGuard.gameObject.SetActive(false);
            // SpawnGuard runs after SpawnNorthGuards and sets stopPlayer active without a
            // condition, so it decides the blocker's final state on load.
            SpawnGuard();
            SpawnNorthGuards();
        }

        private void OnEnable()
        {
            // Both handlers run on each hour event. Their hour ranges do not overlap (10–14 versus
            // outside), so at most one of them acts per event.
            DayCycle.OnHourChange = (UnityAction<int, int>)Delegate.Combine(DayCycle.OnHourChange, new UnityAction<int, int>(SpawnLucia));
            DayCycle.OnHourChange = (UnityAction<int, int>)Delegate.Combine(DayCycle.OnHourChange, new UnityAction<int, int>(DespawnLucia));
        }

        /// <summary>
        /// Acts only when unlock is true and the key is exactly "UnlockTravelingMerchants". Any
        /// other key, or false, is ignored.
        /// </summary>
        private void UnlockTravelingMerchants(string progress, bool unlock)
        {
            if (unlock)
            {
                if (progress.Equals("UnlockTravelingMerchants"))
                {
                    nathanielTalkingGuard.gameObject.SetActive(false);
                }
            }
        }

        private void OnDisable()
        {
            // Delegate.Remove matches by target and method, so these new delegate instances still
            // remove the ones added in OnEnable.
            DayCycle.OnHourChange = (UnityAction<int, int>)Delegate.Remove(DayCycle.OnHourChange, new UnityAction<int, int>(SpawnLucia));
            DayCycle.OnHourChange = (UnityAction<int, int>)Delegate.Remove(DayCycle.OnHourChange, new UnityAction<int, int>(DespawnLucia));
            // Removing the "town" pause here means a StopPlayer sequence cut short by disabling
            // leaves no pause behind. The null-conditionals tolerate a null Player or NPCManager
            // instance.
            Player.Instance?.RemovePauseObject("town");
            if (lucia)
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(lucia);
            if (raimi)
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(raimi);
            if (nathaniel)
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(nathaniel);
            if (roza)
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(roza);
        }

        /// <summary>
        /// The north blocker stays up until the character progress flag
        /// TheSunDragonsProtection8Quest is true.
        /// </summary>
        public void SpawnNorthGuards()
        {
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("TheSunDragonsProtection8Quest"))
                stopPlayer.SetActive(false);
            else
                stopPlayer.SetActive(true);
        }

        /// <summary>
        /// Spawns only when no live Lucia exists, which prevents duplicates across repeated hour
        /// events. The hour must be 10 to 14 inclusive. The player must either hold
        /// journeyToDragonsMeet1 with the current day at least one past its "start" progress
        /// (started on day 5 means eligible from day 6), or hold TheSunDragonsProtection2Quest.
        /// </summary>
        private void SpawnLucia(int hour, int minute)
        {
            if (!lucia && hour >= 10 && hour <= 14 && (Player.Instance.QuestList.HasQuest(journeyToDragonsMeet1.name) && SingletonBehaviour<DayCycle>.Instance.Time.Day >= Player.Instance.QuestList.GetQuest(journeyToDragonsMeet1.name).GetProgress("start") + 1f || Player.Instance.QuestList.HasQuest("TheSunDragonsProtection2Quest")))
            {
                lucia = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(423.2083f, 315.0143f, 0f), "");
                // Marks Lucia as the turn-in target for journeyToDragonsMeet1.
                lucia.QuestReadyToTurnIn(journeyToDragonsMeet1.name, null);
                lucia.OverrideDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Are you ready to go?"
                    },
                    responses = new Dictionary<int, Response>
                {
                    {
                        1,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "<sprite=\"quest_assets\" index=0> Lets go!"),
                            action = delegate
                            {
                                // Quest 1 is completed and quest 2 started before the cutscene.
                                // Holding quest 2 then satisfies Lucia's spawn condition on later
                                // loads.
                                Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection1Quest", null);
                                Player.Instance.QuestList.StartQuest("TheSunDragonsProtection2Quest");
                                journeyToDragonsMeetCutscene1.Begin();
                            }
                        }
                    },
                    {
                        2,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "No, I haven't prepared yet."),
                            action = delegate
                            {
                                // Closing the dialogue changes no quest state, so the offer stays
                                // available next time.
                                DialogueController.Instance.CancelDialogue(true, null, true);
                            }
                        }
                    }
                }
                });
            }
        }

        /// <summary>
        /// Spawns Roza in town while the player holds quest 4 or quest 5. Quest 5 is the one her
        /// escort starts. Each of the three Roza methods assigns the shared roza field, so it holds
        /// whichever Roza was spawned last.
        /// </summary>
        public void SpawnRozaForSunDragonsProtection4()
        {
            if (Player.Instance.QuestList.HasQuest("TheSunDragonsProtection4Quest") || Player.Instance.QuestList.HasQuest("TheSunDragonsProtection5Quest"))
            {
                roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(386.625f, 393.8585f, 0f), "");
                // Marks Roza as the turn-in target for quest 4.
                roza.QuestReadyToTurnIn("TheSunDragonsProtection4Quest", null);
                roza.OverrideDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Hey there, farmer. Are you headed to Dragon's Meet?"
                    },
                    responses = new Dictionary<int, Response>
                {
                    {
                        1,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "<sprite=\"quest_assets\" index=0> I need an escort to Dragon's Meet."),
                            action = delegate
                            {
                                // The quest swap happens before the scene change, so the new state
                                // is in place when DragonsMeet loads.
                                Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection4Quest", null);
                                Player.Instance.QuestList.StartQuest("TheSunDragonsProtection5Quest");
                                // The player lands at (114, 87.86) in DragonsMeet. One callback
                                // pushes Roza's arrival line in the default box. The other spawns
                                // her at x = 116, two units east of the player, and turns the two
                                // to face each other: the player east and Roza west.
                                SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector3(114f, 87.85802f, 0f), "DragonsMeet", delegate
                                {
                                    DialogueController.Instance.SetDefaultBox("");
                                    DialogueController.Instance.PushDialogue(new DialogueNode
                                    {
                                        dialogueText = new List<string>
                                        {
                                            "Well, here we are. Are you going to talk to the Sun Dragon? Or did you make me come all the way up here for no reason?"
                                        }
                                    }, null, true, false);
                                }, null, delegate
                                {
                                    roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116f, 87.85802f, 0f), "");
                                    // Tags this Roza with the DragonsMeet scene name instead of
                                    // the town scene.
                                    roza.Scene = "DragonsMeet";
                                    Player.Instance.facingDirection = Direction.East;
                                    roza.FacingDirection = Direction.West;
                                    // Keeps the new Roza watching the player after arrival.
                                    roza.watchingPlayer = true;
                                }, true, 1f);
                            }
                        }
                    },
                    {
                        2,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "No, I haven't prepared yet."),
                            action = delegate
                            {
                                DialogueController.Instance.CancelDialogue(true, null, true);
                            }
                        }
                    }
                }
                });
            }
        }

        /// <summary>
        /// Same escort flow as the quest 4 version, but keyed on quest 6. The player must satisfy
        /// HasQuestAndCompletedQuest for quest 6, or hold quest 7. Accepting completes 6 and starts
        /// 7.
        /// </summary>
        public void SpawnRozaForSunDragonsProtection6()
        {
            if (Player.Instance.QuestList.HasQuestAndCompletedQuest("TheSunDragonsProtection6Quest") || Player.Instance.QuestList.HasQuest("TheSunDragonsProtection7Quest"))
            {
                roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(386.625f, 393.8585f, 0f), "");
                roza.QuestReadyToTurnIn("TheSunDragonsProtection6Quest", null);
                roza.OverrideDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Hey there, farmer. Are you headed to Dragon's Meet?"
                    },
                    responses = new Dictionary<int, Response>
                {
                    {
                        1,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "<sprite=\"quest_assets\" index=0> I need an escort to Dragon's Meet."),
                            action = delegate
                            {
                                // Completes quest 6 and starts quest 7 before travelling, as in
                                // the quest 4 escort.
                                Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection6Quest", null);
                                Player.Instance.QuestList.StartQuest("TheSunDragonsProtection7Quest");
                                SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector3(114f, 87.85802f, 0f), "DragonsMeet", delegate
                                {
                                    DialogueController.Instance.SetDefaultBox("");
                                    DialogueController.Instance.PushDialogue(new DialogueNode
                                    {
                                        dialogueText = new List<string>
                                        {
                                            "Well, here we are. Are you going to talk to the Sun Dragon? Or did you make me come all the way up here for no reason?"
                                        }
                                    }, null, true, false);
                                }, null, delegate
                                {
                                    roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116f, 87.85802f, 0f), "");
                                    roza.Scene = "DragonsMeet";
                                    Player.Instance.facingDirection = Direction.East;
                                    roza.FacingDirection = Direction.West;
                                    roza.watchingPlayer = true;
                                }, true, 1f);
                            }
                        }
                    },
                    {
                        2,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "No, I haven't prepared yet."),
                            action = delegate
                            {
                                DialogueController.Instance.CancelDialogue(true, null, true);
                            }
                        }
                    }
                }
                });
            }
        }

        /// <summary>
        /// Escort flow for quest 8. The condition is HasQuestAndCompletedQuest for quest 8, or
        /// holding quest 9. It also turns Roza to face south in town.
        /// </summary>
        public void SpawnRozaForSunDragonsProtection8()
        {
            if (Player.Instance.QuestList.HasQuestAndCompletedQuest("TheSunDragonsProtection8Quest") || Player.Instance.QuestList.HasQuest("TheSunDragonsProtection9Quest"))
            {
                roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(386.625f, 393.8585f, 0f), "");
                roza.QuestReadyToTurnIn("TheSunDragonsProtection8Quest", null);
                roza.FacingDirection = Direction.South;
                roza.OverrideDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Hey there, farmer. Are you headed to Dragon's Meet?"
                    },
                    responses = new Dictionary<int, Response>
                {
                    {
                        1,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "<sprite=\"quest_assets\" index=0> I need an escort to Dragon's Meet."),
                            action = delegate
                            {
                                // Completes quest 8 and starts quest 9, then runs the same
                                // DragonsMeet scene change.
                                Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection8Quest", null);
                                Player.Instance.QuestList.StartQuest("TheSunDragonsProtection9Quest");
                                SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector3(114f, 87.85802f, 0f), "DragonsMeet", delegate
                                {
                                    DialogueController.Instance.SetDefaultBox("");
                                    DialogueController.Instance.PushDialogue(new DialogueNode
                                    {
                                        dialogueText = new List<string>
                                        {
                                            "Well, here we are. Are you going to talk to the Sun Dragon? Or did you make me come all the way up here for no reason?"
                                        }
                                    }, null, true, false);
                                }, null, delegate
                                {
                                    roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116f, 87.85802f, 0f), "");
                                    roza.Scene = "DragonsMeet";
                                    Player.Instance.facingDirection = Direction.East;
                                    roza.FacingDirection = Direction.West;
                                    roza.watchingPlayer = true;
                                }, true, 1f);
                            }
                        }
                    },
                    {
                        2,
                        new Response
                        {
                            responseText = new StringFunction(() =>
                            "No, I haven't prepared yet."),
                            action = delegate
                            {
                                DialogueController.Instance.CancelDialogue(true, null, true);
                            }
                        }
                    }
                }
                });
            }
        }

        /// <summary>
        /// Removes Lucia only outside hours 10–14. At hour 15 or hour 9 she is destroyed; at hour
        /// 10 nothing happens.
        /// </summary>
        private void DespawnLucia(int hour, int minute)
        {
            if (lucia && (hour < 10 || hour > 14))
                SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(lucia);
        }

        /// <summary>
        /// Does nothing once RaimiIntroQuest is held or completed. An existing live Raimi is also
        /// not respawned.
        /// </summary>
        private void SpawnRaimi(int hour)
        {
            if (Player.Instance.QuestList.HasQuestOrCompletedQuest("RaimiIntroQuest"))
            {
                return;
            }
            
            if (!raimi)
            {
                raimi = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Raimi", new Vector3(418f, 356.8532f, 0f), "");
                raimi.OverrideDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "You've got that look in your eye - you're an adventurer, aren't you? You can help me, then.",
                        "I want to see how skilled you are. I know a spot with some real monsters. If you slay them all on your own, you'll get some well-earned loot and my respect as a fighter!"
                    },
                    responses = new Dictionary<int, Response>
                    {
                        {
                            1,
                            new Response
                            {
                                responseText = new StringFunction(() =>
                                "<sprite=\"quest_assets\" index=0> Sure thing!"),
                                action = delegate
                                {
                                    // Reads the same ObtainedWeapon character flag that
                                    // WheatFieldQuestManager uses for its guard.
                                    if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("ObtainedWeapon"))
                                    {
                                        // When this line closes, the callback starts
                                        // RaimiIntroQuest and moves the player to (57.71, 57.98)
                                        // in Wilderness1, facing east.
                                        DialogueController.Instance.PushDialogue(new DialogueNode
                                        {
                                            dialogueText = new List<string>
                                            {
                                                "I'm in!"
                                            }
                                        }, delegate
                                        {
                                            // The quest is started before the scene change, so
                                            // SpawnRaimi's early return skips her on later visits.
                                            Player.Instance.QuestList.StartQuest(SingletonBehaviour<QuestManager>.Instance.GetQuest("RaimiIntroQuest"));
                                            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(57.70834f, 57.98276f), "Wilderness1", null, delegate
                                            {
                                                Player.Instance.facingDirection = Direction.East;
                                            }, null, true, 1f);
                                        }, true, true);
                                        return;
                                    }

                                    // Without a weapon, no quest starts and nothing is recorded,
                                    // so the offer can be taken again.
                                    DialogueController.Instance.PushDialogue(new DialogueNode
                                    {
                                        dialogueText = new List<string>
                                        {
                                            "Whoa, you need a weapon! Come back when you've armed yourself."
                                        }
                                    }, null, true, true);
                                }
                            }
                        },
                        {
                            2,
                            new Response
                            {
                                responseText = new StringFunction(() =>
                                "I don't know, I'm pretty busy..."),
                                action = null
                            }
                        }
                    }
                });
            }
        }

        private void SpawnNathaniel(int hour)
        {
            if (!nathaniel)
            {
                _ = DayCycle.Day;
            }
        }
        
        /// <summary>
        /// Turns the blocker on with no check. Initialize relies on calling it last.
        /// </summary>
        public void SpawnGuard()
        {
            stopPlayer.SetActive(true);
        }

        public void StopPlayer()
        {
            // The "town" key must match the RemovePauseObject calls in the dialogue callback and
            // in OnDisable, or the player stays paused.
            Player.Instance.AddPauseObject("town");
            DialogueController.Instance.CancelDialogue(true, null, true);
            // DOTween's DelayedCall with ignoreTimeScale true waits 0.5 seconds of unscaled time
            // before the walk-back starts.
            DOVirtual.DelayedCall(0.5f, delegate
            {
                // Walks the player along resetPlayerSpot, passing 4f, and only then turns them
                // north and starts the guard's line.
                Player.Instance.SetFullPath(resetPlayerSpot, 4f, delegate
                {
                    Player.Instance.facingDirection = Direction.North;
                    DialogueController.Instance.SetDefaultBox("Guard");
                    // The pause is lifted only when this dialogue finishes, so the player cannot
                    // move during the walk-back or the guard's speech.
                    DialogueController.Instance.PushDialogue(new DialogueNode
                    {
                        dialogueText = new List<string>
                        {
                            "Sorry, you can't go there right now."
                        }
                    }, () => Player.Instance.RemovePauseObject("town"), true, true);
                });
            }, true);
        }
        /// <summary>
        /// Order value reported through IInitializeOnSceneLoad. WheatFieldQuestManager reports the
        /// same 80.
        /// </summary>
        public int Order => 80;
    }
}
