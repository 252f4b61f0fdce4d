/*
 * Sets up the quarry rockslide task. Start counts rock breaks and sets the BrokeQuarryRocks
 * character flag once every listed rock has broken. SceneRoutine clears that flag, raises the
 * barrier, spawns a temporary Solon and has him ask for help. The player is given item 3100 if
 * they lack it, and a notification names the task when the scene completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class QuarryCutscene1_Start : Cutscene
    {
        [SerializeField] private PathDescription solonLocation;
        [SerializeField] private GameObject barrier;
        [SerializeField] private List<Rock> rocks;

        /// <summary>
        /// Incremented by each rock's onRockBreak handler. Reaching rocks.Count sets the flag: with
        /// 4 rocks the fourth break sets it, and any later break sets it again.
        /// </summary>
        private int rockBreakCount;

        [SerializeField] private TextAsset solonOneLiner;

        protected void Start()
        {
            foreach (Rock r in rocks)
            {
                r.onRockBreak += () =>
                {
                    rockBreakCount++;
                    if (rockBreakCount >= rocks.Count)
                    {
                        SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("BrokeQuarryRocks", true);
                    }
                };
            }

            // The barrier stays hidden from Start until SceneRoutine shows it after the fade.
            barrier.SetActive(false);
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            // Clears the flag as the scene starts; the break handlers registered in Start set it
            // true again.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("BrokeQuarryRocks", false);

            // Marks the scene as part of a multipart sequence. This class's Complete does not
            // clear the flag, whereas LuciaCutscene2.Complete does.
            WithinMultipartCutscene = true;
            
            yield return WaitForContinue();

            barrier.SetActive(true);

            foreach (Rock r in rocks)
            {
                r.GetPosition();
            }

            NPCAI solon = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Solon", solonLocation.location);

            solon.FacingDirection = Direction.South;
            solon.watchingPlayer = true;

            // The one-liner asset is assigned before GetDialogueTree is called.
            solon._currentCycle = solonOneLiner;
            solon.GetDialogueTree();
            
            // The player stands two units south of Solon facing North while Solon faces South, so
            // the two face each other.
            Player.Instance.SetPosition(solonLocation.location + new Vector2(0, -2));
            Player.Instance.facingDirection = Direction.North;

            yield return new WaitForSeconds(1f);

            DialogueController.Instance.SetDialogueBustVisuals(solon.Bust, solon.NPCName);

            // Both branches push Solon's opening line. Only when the inventory lacks item 3100
            // does the longer text play and the close callback add one before continuing.
            if (Player.Instance.Inventory.HasEnough(3100, 1))
            {
                DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Aw heck, another rockslide. Hey, you've got great timing - help me clear these rocks, will you?"
                    }
                }, () =>
                {
                    Continue();
                }, false);
            }
            else
            {
                DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Aw heck, another rockslide. Hey, you've got great timing - help me clear these rocks, will you? []What, you don't have a pickaxe on you? All right, take this one."
                    }
                }, () =>
                {
                    Player.Instance.Inventory.AddItem(3100, 1, true);
                    Continue();
                }, false);
            }

            yield return WaitForContinue();
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Well? You just going to stand there all day or are you helping out? Come on, give me a hand breaking these rocks."
                }
            }, () =>
            {
                Continue();
            }, true);

            yield return WaitForContinue();
            // Shows the task prompt after the last dialogue closes, then ends the scene and
            // restores the UI.
            SingletonBehaviour<HelpNotification>.Instance.SendNotification("Help Solon break the fallen rocks", 7);
            Complete();
        }
    }
}
