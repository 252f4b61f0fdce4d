/*
 * Ends the barracks training. It clears notification 5, fades, spawns a non-interactive Roza,
 * plays her closing line, and takes back the two training items, 4000 and 201. It then shows a
 * rewards popup and waits for its callback. A second fade calls Complete, which destroys Roza,
 * asks SunHavenTownQuestManager to spawn Roza for three quest steps, lowers the barrier and clears
 * WithinMultipartCutscene, the flag set by BarracksIntro1_Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Controls the completion of the barracks cutscene, rewarding the player after completing the combat training
    /// </summary>
    public class BarracksIntro4_End : Cutscene
    {
        /// <summary>
        /// The path that we will be moving Roza in
        /// </summary>
        [SerializeField] private List<PathDescription> nathanielPath;
        [SerializeField] private GameObject barrier;

        /// <summary>
        /// The flag is also cleared when this component is disabled, so it drops even if the
        /// routine never reaches Complete.
        /// </summary>
        private void OnDisable()
        {
            WithinMultipartCutscene = false;
        }

        /// <summary>
        /// Routine for running the cutscene
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(5);

			barrier.SetActive(true);

			ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, () =>
            {
                Continue();
            });

            yield return WaitForContinue();

            var npc = NPCManager.Instance.InstantiateTemporaryNPC("Roza", nathanielPath[0].location, "");
			npc.FacingDirection = Direction.South;
			// Interaction is off and no override is set, since no task remains to repeat.
			npc.canInteract = false;

			Player.Instance.SetPosition(nathanielPath[0].location + new Vector2(0, -2));
			Player.Instance.facingDirection = Direction.North;
			
            yield return new WaitForSeconds(1f);

			DialogueController.Instance.SetDefaultBox("Roza");
			DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Beautiful work, farmer. It's good to know that some of our citizens can handle themselves in a scrap. Go ahead and keep one of those weapons - but only one!"
                }
            },
                () =>
                {
                    Continue();
                }
            );

			// These removals run right after the dialogue is pushed, not after it closes, so both
			// training items are gone while Roza is still speaking; one of each is removed,
			// matching the single copy added in the first and third parts.
			Player.Instance.Inventory.RemoveItem(201, 1);
            Player.Instance.Inventory.RemoveItem(4000, 1);

			yield return WaitForContinue();

            // The popup is enabled before the rewards are set. The first list holds items 4000 and
            // 201 with no amount set; the second holds 100 of item 60000 and 15 of item 60003. The
            // callback resumes the routine.
            SingletonBehaviour<QuestRewards>.Instance.EnableRewardsPopup();
            SingletonBehaviour<QuestRewards>.Instance.SetRewards(new List<ItemInfo>()
                {
                    new ItemInfo()
                    {
                        item = ItemDatabase.GetItemData(4000)
                    },
                    new ItemInfo()
                    {
                        item = ItemDatabase.GetItemData(201)
                    }
                },
                new List<ItemInfo>()
                {
                    new ItemInfo()
                    {
                        item = ItemDatabase.GetItemData(60000),
                        amount = 100,
                    },
                     new ItemInfo()
                    {
                        item = ItemDatabase.GetItemData(60003),
                        amount = 15,
                    }
                },
                () => { Continue(); });

            yield return WaitForContinue();

			// Complete is passed as the fade callback, so cleanup runs when the fade invokes it,
			// while the routine itself ends at once.
			ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, Complete);

            yield break;
        }

        /// <summary>
        /// Called when cutscene completes
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            // Roza is removed by name, the same name used to spawn her.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC("Roza");
            // FindObjectOfType is called once for each of the three spawn calls, and each call
            // needs a SunHavenTownQuestManager in the scene.
            FindObjectOfType<SunHavenTownQuestManager>().SpawnRozaForSunDragonsProtection4();
			FindObjectOfType<SunHavenTownQuestManager>().SpawnRozaForSunDragonsProtection6();
			FindObjectOfType<SunHavenTownQuestManager>().SpawnRozaForSunDragonsProtection8();
            // This is the only place in the barracks parts where the barrier is lowered.
            barrier.SetActive(false);
            UIHandler.Instance.ShowAllUI(false);
            WithinMultipartCutscene = false;
        }
    }
}
