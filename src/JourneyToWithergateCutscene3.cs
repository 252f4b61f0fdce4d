/*
 * Plays a two-leg escort cutscene. The player and Charon first walk side by side along an
 * inspector-set path. The game then changes to the "Sewer" scene, where both walk a hard-coded
 * second path while a scripted conversation runs. SceneRoutine drives this as a coroutine that
 * pauses at WaitForContinue until a path or scene-change callback calls Continue. Complete
 * restores the UI and walk animations and moves quest 3 on to quest 4. OnDisable also unfreezes
 * walk animations if the object is turned off partway through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class JourneyToWithergateCutscene3 : Cutscene
    {
        /// <summary>
        /// After the scene change, this is replaced by the NPCAI named "Charon" found among the
        /// loaded objects, if that is a different object, so the second leg moves the Charon that
        /// exists in the new scene.
        /// </summary>
        [SerializeField] private NPCAI charon;
        [SerializeField] private List<PathDescription> playerPath;

        /// <summary>
        /// Built at the start of SceneRoutine by shifting each playerPath point 2.25 units along x,
        /// so Charon walks alongside the player; for example, a player point (10, 5) gives (12.25,
        /// 5).
        /// </summary>
        private List<PathDescription> charonPath;

        /// <summary>
        /// Second-leg paths, filled in SceneRoutine; each Charon point is the player's point plus
        /// 2.25 on x (13.70833 becomes 15.95833), the same offset as the first leg.
        /// </summary>
        private List<PathDescription> playerPath2;
        private List<PathDescription> charonPath2;

        private void OnDisable()
        {
            // Unity's truth test is false for a missing or destroyed player, so the reset is
            // skipped during teardown.
            if (Player.Instance)
                Player.Instance.FreezeWalkAnimations = false;
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI();
            Player.Instance.FreezeWalkAnimations = false;

            // The quest chain only advances if the player holds quest 3; otherwise Complete just
            // restores the UI and animations.
            if (Player.Instance.QuestList.HasQuest("JourneyToWithergate3Quest"))
            {
                Player.Instance.QuestList.CompleteQuest("JourneyToWithergate3Quest");
                Player.Instance.QuestList.StartQuest("JourneyToWithergate4Quest");
            }
        }

        protected override IEnumerator SceneRoutine()
        {
            charonPath = new();
            // playerPath must hold at least one point, since index 0 of it and of the derived
            // charonPath is used as the starting position below.
            foreach (var path in playerPath)
            {
                charonPath.Add(new PathDescription()
                {
                    location = path.location + new Vector2(2.25f, 0f)
                });
            }

            playerPath2 = new()
            {
                new PathDescription()
                {
                    location = new Vector2(13.70833f, 133.4075f) // Sewers tile in Withergate
                },
                new PathDescription()
                {
                    location = new Vector2(134.5833f, 133.4075f)
                },
            };
            charonPath2 = new()
            {
                new PathDescription()
                {
                    location = new Vector2(15.95833f, 133.4075f)
                },
                new PathDescription()
                {
                    location = new Vector2(136.8333f, 133.4075f)
                },
            };

            // Both are snapped to their first points so they start 2.25 apart. The player moves at
            // Charon's speed so the pair stays abreast. Continue fires when the player's path
            // ends.
            Player.Instance.transform.position = (Vector3)playerPath[0].location;
            charon.transform.position = (Vector3)charonPath[0].location;
            Player.Instance.FreezeWalkAnimations = true;
            Player.Instance.facingDirection = Direction.East;
            Player.Instance.SetFullPath(playerPath, charon._pathMoveSpeed, () => Continue());
            charon.SetFullPath(charonPath);

            yield return WaitForContinue();
            // The target position equals playerPath2[0]. The callback resumes the routine and
            // rebinds charon before the second leg uses it.
            ScenePortalManager.Instance.ChangeScene(new Vector2(13.70833f, 133.4075f), "Sewer", null, null, () => // Player teleported to Withergate Sewer
            {
                Continue();
                foreach (var npc in FindObjectsOfType<NPCAI>())
                {
                    if (npc.NPCName == "Charon")
                    {
                        if (npc != charon)
                        {
                            charon = npc;
                        }
                    }
                }
            },
            true);
            yield return WaitForContinue();


            // Set by the player's path callback and polled only after the conversation, so the
            // dialogue plays while both are still walking.
            bool arrived = false;

            charon.transform.position = (Vector3)charonPath2[0].location;
            Player.Instance.SetFullPath(playerPath2, charon._pathMoveSpeed, () => arrived = true);
            charon.SetFullPath(charonPath2);
            charon.transform.position = new Vector3(charon.transform.position.x, charon.transform.position.y, charon.transform.position.z - 1.4142135f);

            string response1 = "I cannot recall the last time my services were needed. What do you hope to accomplish in Withergate, traveler?";
            yield return DialogueSingle(response1, new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("I need to stop the darkness spreading.", null),
                ("I need to talk to Dynus, the Moon Dragon.", null),
            });

            string response2 = "Ah... Your words are heavy with determination.[]So then, have you finally noticed the sluggish menace creeping out of Withergate? It spreads more each day and brings desolation wherever it goes.";
            yield return DialogueSingle(response2, new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("What is it, exactly?", null),
                ("Do you know what is causing it?", null),
            });

            string response3 = "It is a darkness that will overcome all natural light, and it is the product of powerful, ancient magic. Magic that only a dragon can wield.[]Do you see? If your goal is to stop the darkness, then you must stop the dragon behind it.";
            yield return DialogueSingle(response3, new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("How do I do that?", null),
            });

            string response4 = "The Moon Dragon has an appreciation for offerings, which can work to your advantage. You might win his favor if you appease him with a great tribute.[]Of course, you could just stop him the old fashioned way.";
            yield return DialogueSingle(response4, new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("The old fashioned way?", null),
            });

            yield return DialogueSingleNoResponse("Those weapons on your belt speak enough for themselves, adventurer. But challenging the Indomitable Dynus to a duel would end poorly if you approached him now. You look tough, but you'll have to do better than that.[]For now, traveler, we approach our destination.", waitForClickInput: true);
            // If the player is still walking after the last click, this waits frame by frame; if
            // they have already arrived, it passes at once.
            while (!arrived)
                yield return null;

            yield return DialogueSingleNoResponse("We have arrived. Go forward with strength.", waitForClickInput: true);
            // Places the player at a fixed spot with a y value lower than the path end at
            // 133.4075, before Complete restores the UI.
            Player.Instance.SetPosition(new Vector2(134.5833f, 129.813f));
            Complete();
        }
    }
}
