using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Closing part of the quarry scenes: fades, spawns Solon for a thank-you line, shows the
    /// rewards popup, fades again and completes.
    /// </summary>
    public class QuarryCutscene2_End : Cutscene
    {
        [SerializeField] private PathDescription solonLocation;
        [SerializeField] private GameObject barrier;

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            barrier.SetActive(false);
            // Cleared both here and in OnDisable, so the multipart flag does not stay set if the
            // object is disabled before Complete runs.
            WithinMultipartCutscene = false;
            // Removed by name, the same name the temporary NPC was spawned under in SceneRoutine.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC("Solon");
        }

        private void OnDisable()
        {
            WithinMultipartCutscene = false;
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(HelpTitleNotification.NotificationTypes.Cutscene);
        }

        protected override IEnumerator SceneRoutine()
        {
            // The fade calls Continue, so the setup below runs only after WaitForContinue returns.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            barrier.SetActive(true);
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(HelpTitleNotification.NotificationTypes.Cutscene);
            yield return WaitForContinue();

            var solon = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Solon", solonLocation.location, "");
            solon.FacingDirection = Direction.South;
            solon.canInteract = false;
            solon.watchingPlayer = true;
            // The player stands two units below Solon and faces north while Solon faces south, so
            // the two face each other.
            Player.Instance.SetPosition(solonLocation.location + new Vector2(0,-2));
            Player.Instance.facingDirection= Direction.North;
            yield return new WaitForSeconds(1f);
            DialogueController.Instance.SetDialogueBustVisuals(solon.Bust, solon.NPCName, false);

            DialogueController.Instance
            .PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "That will do it! Thanks for the help, farmer.[]" +
                    "Name's Solon. I run the blacksmith here, so swing by if you need any tools or armor."
                }
            }, () => Continue(), false, false);
            yield return WaitForContinue();

            SingletonBehaviour<QuestRewards>.Instance.EnableRewardsPopup();
            // The second list carries amounts and the first does not. Passing Continue keeps the
            // routine waiting until the popup is done.
            SingletonBehaviour<QuestRewards>.Instance.SetRewards(
                new List<ItemInfo>
                {
                    new ItemInfo {item = ItemDatabase.GetItemData(3101)},
                    new ItemInfo {item = ItemDatabase.GetItemData(3301)},
                    new ItemInfo {item = ItemDatabase.GetItemData(3201)},
                    new ItemInfo {item = ItemDatabase.GetItemData(3501)},
                },
                new List<ItemInfo>
                {
                    new ItemInfo {item = ItemDatabase.GetItemData(60000), amount = 100},
                    new ItemInfo {item = ItemDatabase.GetItemData(60006), amount = 15},
                }, Continue);
            yield return WaitForContinue();
            
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            yield return WaitForContinue();
            Complete();
        }
    }
}
