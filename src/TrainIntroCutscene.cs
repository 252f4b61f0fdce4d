/*
 * Plays the opening train cutscene as a coroutine: Begin is hooked to
 * ScenePortalManager.onLoadedWorld while the component is enabled. The routine spawns Lynn as a
 * temporary NPC on the train, hides the UI, places the player, and runs a chain of dialogue nodes;
 * each node is pushed with Continue as its callback, and the routine then waits in WaitForContinue
 * before moving on. A shooting-star choice adds one of four items to the inventory. Two scene
 * changes follow, each resumed through Continue in its onComplete callback: the first respawns
 * Lynn with Lucia and Nathaniel at the arrival point, and the second goes to the farm and destroys
 * all three NPCs. Complete restores the UI and sets the intro progress flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// The opening cutscene for the train to Sun Haven.
    /// </summary>
    public class TrainIntroCutscene : Cutscene
    {
        /// <summary>
        /// Only its location is read: the spot where Lynn is spawned on the train.
        /// </summary>
        [SerializeField] private PathDescription lynnPath;
        /// <summary>
        /// Only its location is read: where the player is placed on the train.
        /// </summary>
        [SerializeField] private PathDescription playerPath;

        /// <summary>
        /// Only the first entry is read, as the target position and scene of the first scene
        /// change, so the list must not be empty.
        /// </summary>
        [SerializeField] private List<PathDescription> playerPath2;
        /// <summary>
        /// The first entry sets Lynn's spawn point and scene after arrival, and the whole list is
        /// later handed to SetFullPath so she walks it.
        /// </summary>
        [SerializeField] private List<PathDescription> lynnPath2;
        /// <summary>
        /// Only the first entry is read, for Lucia's spawn point and scene; Lucia is never given a
        /// walking path.
        /// </summary>
        [SerializeField] private List<PathDescription> luciaPath;
        /// <summary>
        /// The first entry sets Nathaniel's spawn point and scene, and the whole list is later
        /// handed to SetFullPath.
        /// </summary>
        [SerializeField] private List<PathDescription> nathanielPath;

        /// <summary>
        /// These NPC references are shared by SceneRoutine, its scene-change callbacks and
        /// OnDisable.
        /// </summary>
        private NPCAI lynn;
        private NPCAI lucia;
        private NPCAI nathaniel;

        private void OnEnable()
        {
            ScenePortalManager.onLoadedWorld += Begin;
        }

        private void OnDisable()
        {
            // Unsubscribing here stops Begin from firing on later world loads while the component
            // is disabled.
            ScenePortalManager.onLoadedWorld -= Begin;
            // The bool check uses Unity's object test, so it fails for a null reference and also
            // for an NPC that has already been destroyed. Only Lynn is checked here, because she
            // is the one NPC created at the very start of the routine.
            if (lynn)
            {
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(lynn);
            }
        }

        public override void Complete()
        {
            // Closes any open dialogue with its event fired, and undoes the HideAllUI call made at
            // the start of the routine.
            base.Complete();
            DialogueController.Instance.CancelDialogue(callEvent: true);
            UIHandler.Instance.ShowAllUI();
            // Sets the three talked-to flags and the Intro flag in the save's per-character
            // progress.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToLucia", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToNathaniel", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToLynn", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Intro", true);
        }

        protected override IEnumerator SceneRoutine()
        {
            // Lynn is spawned before the transition check, so she already exists when the routine
            // resumes.
            lynn = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lynn", lynnPath.location);

            // When a transition is in progress, the routine yields for a single frame and then
            // goes on.
            if (GameManager.SceneTransitioning)
            {
                yield return null;
            }

            UIHandler.Instance.HideAllUI();

            Player.Instance.SetPosition(playerPath.location);
            Player.Instance.facingDirection = Direction.West;

            // Lynn faces east and the player faces west, so the two face each other across the
            // seat.
            lynn.FacingDirection = Direction.East;

            // Any earlier dialogue is cleared before Lynn's portrait is set, so the first line
            // shows her bust.
            DialogueController.Instance.CancelDialogue(callEvent: true);
            DialogueController.Instance.SetDialogueBustVisuals(lynn.Bust, lynn._bustOffset, lynn.NPCName);

            yield return new WaitForSeconds(2.2f);
            // The options and the replies are given as two lists of equal length (three each here,
            // two in the next call), and every option has a null action.
            yield return DialogueSingleWithResponse("抱歉打扰了，这个座位有人坐吗？\n\n你不会是要去太阳港吧？", new List<(string, UnityAction)>
            {
                ("没错。", null),
                ("你真的要去太阳港？", null),
                ("这跟你有啥关系？", null),
            }, new List<string>
            {
                "真的吗？那以后咱就是邻居了！",
                "没错。如果你要去那里，那我们就是邻居了！",
                "抱歉，你说得对。这和我没关系。",
            });
            yield return DialogueSingleWithResponse(
                "呃，我叫林恩。你叫啥？\n\n...\n\nXX？真希望我能有个像你这样有趣的名字。\n\n我能问你几个问题吗，XX？我想知道你是不是也听过这个传闻。听人说这一带到处都是怪物。你听说过这样的事吗？",
                new List<(string, UnityAction)>
                {
                    ("嗯，听过……", null),
                    ("没听过。", null),

                }, new List<string>
                {
                    "你好像很担心的样子……我是不是也应该担心？",
                    "哦，不是吗？这真是出人意料。\n\n我听说外面有座怪兽城。人们很少出门旅行，因为他们害怕路上的怪物。但我不知道这是不是真的。",
                });
            // Each wish option adds one item to the player's inventory, and each option uses a
            // different item id, so the choice decides which item the player gets.
            yield return DialogueSingle("抱歉，我不是故意要泼凉水。我觉得太阳港是安全的。\n\n哦，快看窗外——有一颗流星！快许愿！", new List<(string, UnityAction)>
            {
                ("[想要浪漫]", () => { Player.Instance.Inventory.AddItem(6202, 1, 0, true); }),
                ("[想要富有]", () => { Player.Instance.Inventory.AddItem(6201, 1, 0, true); }),
                ("[想要冒险]", () => { Player.Instance.Inventory.AddItem(6200, 1, 0, true); }),
                ("[想要和平]", () => { Player.Instance.Inventory.AddItem(6203, 1, 0, true); }),
            });
            // Continue is passed as the node's callback, and WaitForContinue on the next line
            // holds the routine until it is called.
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "祝愿我们的愿望成真……我们好像要进站了。天啊，我好紧张，但我们可不想让太阳港等太久！"
            }
            }, Continue, callPreviousGraphicRemover: true);
            yield return WaitForContinue();

            // Continue comes first in the callback, but the NPC spawning after it still runs
            // before the callback returns. Each NPC is spawned with its path's scene name, so it
            // is created in the arrival scene.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(playerPath2[0].location, playerPath2[0].sceneToLoadString,
            onComplete: () =>
            {
                Continue();

                // The train's Lynn is removed before lynn is reassigned to a new temporary NPC in
                // the arrival scene, since temporary NPCs outlast the area they stand in.
                SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(lynn);
                lynn = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lynn", lynnPath2[0].location, lynnPath2[0].sceneToLoadString);
                lynn.FacingDirection = Direction.East;
                lucia = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", luciaPath[0].location, luciaPath[0].sceneToLoadString);
                lucia.FacingDirection = Direction.West;
                nathaniel = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Nathaniel", nathanielPath[0].location, nathanielPath[0].sceneToLoadString);
                nathaniel.FacingDirection = Direction.West;
                // Lucia and Nathaniel face west toward the arriving pair, while Lynn and the
                // player face east.
                Player.Instance.facingDirection = Direction.East;
            });
            yield return WaitForContinue();

            // A one-second pause after arrival comes before Lucia's first line.
            yield return new WaitForSeconds(1f);

            // Before each line, the bust is switched to the speaker, so the portrait alternates
            // between Lucia and Nathaniel. These nodes pass false for callPreviousGraphicRemover,
            // unlike the train lines and the two farewells.
            DialogueController.Instance.SetDialogueBustVisuals(lucia.Bust, lucia._bustOffset, lucia.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                  "是你啊！我刚才还在担心呢。太好了，欢迎你们来到太阳港！\n\n我是露西娅，太阳港的大法师。我来给你们介绍，这是纳撒尼尔，镇上的警卫队长。"
                }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "旅客们，很高兴见到你们。你们来得正是时候。太阳港是最安全的地方了。" +
                "\n\n林恩，你和索伦的合作很出色。" +
                "\n\n你是XX？我之前都不知道自己还能有机会再看到有人再次耕种这块土地——我都等不及想看看你在这块土地上的辛勤劳作的成果了！"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(lucia.Bust, lucia._bustOffset, lucia.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "纳撒尼尔和我大部分时间都花在了太阳港里。我们想引导这个城市还有这里的居民向前发展。" +
                "\n\n你们如果有什么需要，尽管来找我们。没错，尽管来找我们好了！"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "你的那些新邻居也会很热情的。太阳港的居民互相都很熟络。人们在这里定居是有理由的。你也一定会找到这样的理由。"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(lucia.Bust, lucia._bustOffset, lucia.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "你在这里有很多事要做，一想到这些我就很兴奋！纳撒尼尔，你觉得我们的新邻居应该什么时候去太阳龙？"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "我不确定，不过他们至少应该先看看自己的床吧？"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(lucia.Bust, lucia._bustOffset, lucia.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "哦，你说的没错！这的确有点太着急了。XX，我陪你去瞧瞧你的新家吧？"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(nathaniel.Bust, nathaniel._bustOffset, nathaniel.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "林恩，我带你去看看你的新家。我们把你安排在了采石场附近。跟我来吧。" +
                "\n\n哦——很高兴见到你，XX！"
            }
            }, Continue, false);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(lynn.Bust, lynn._bustOffset, lynn.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "谢谢你和我一起乘车，XX。再见了！"
            }
            }, Continue, callPreviousGraphicRemover: true);
            yield return WaitForContinue();

            // Nathaniel and Lynn start walking their full paths while Lucia stays. The 1.6-second
            // wait gives them time to move off before Lucia speaks.
            nathaniel.SetFullPath(nathanielPath);
            lynn.SetFullPath(lynnPath2);
            yield return new WaitForSeconds(1.6f);

            DialogueController.Instance.SetDialogueBustVisuals(lucia.Bust, lucia._bustOffset, lucia.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
            {
                "咱们走吧？"
            }
            }, Continue, callPreviousGraphicRemover: true);
            yield return WaitForContinue();
            // A short pause comes after the last line and before the scene change to the farm.
            yield return new WaitForSeconds(0.7f);

            // In this callback, every temporary NPC that still exists is destroyed after the move
            // to the farm scene. Each one is guarded by Unity's object check and by a null check
            // on NPCManager.
            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(355.9167f, 124.1562f), "2playerfarm",
            onComplete: () =>
            {
                Continue();

                if (lynn)
                {
                    NPCManager npcManager = SingletonBehaviour<NPCManager>.Instance;
                    if (npcManager != null)
                    {
                        npcManager.DestroyTemporaryNPC(lynn);
                    }
                }

                if (nathaniel)
                {
                    NPCManager npcManager = SingletonBehaviour<NPCManager>.Instance;
                    if (npcManager != null)
                    {
                        npcManager.DestroyTemporaryNPC(nathaniel);
                    }
                }

                if (lucia)
                {
                    NPCManager npcManager = SingletonBehaviour<NPCManager>.Instance;
                    if (npcManager != null)
                    {
                        npcManager.DestroyTemporaryNPC(lucia);
                    }
                }

                // The player is turned west on arrival at the farm.
                Player.Instance.facingDirection = Direction.West;
            });
            yield return WaitForContinue();

            // Complete runs only after the farm scene change has called Continue, so the progress
            // flags are saved last.
            Complete();
        }
    }
}
