/*
 * Plays the monster's disappearance: the player walks up, a black fade swaps the monster for
 * footprints, two guards hurry in at raised speed, react, and leave. Initialize and Complete share
 * the located monster. If its full-progress flag is already set, Initialize applies the end state
 * directly (guards hidden, footprints shown) and completes. Complete resets the guards' speed and
 * hides the monster, so the end state is the same whether the routine ran or was skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class ClearingTheRoadCutscene2 : Cutscene
    {
        private HungryMonster hungryMonster;
        [SerializeField] private List<PathDescription> playerPath;
        [SerializeField] private List<PathDescription> guard1Path1;
        [SerializeField] private List<PathDescription> guard2Path1;
        [SerializeField] private List<PathDescription> guard1Path2;
        [SerializeField] private List<PathDescription> guard2Path2;
        [SerializeField] private NPCAI guard1;
        [SerializeField] private NPCAI guard2;
        [SerializeField] private GameObject footprints;

        public override void Initialize()
        {
            base.Initialize();

            // Uses the same search as the first road cutscene: the last monster not under
            // "Pre-Placed", inactive ones included. The result is used without a null check, so a
            // qualifying monster must exist.
            foreach (var monster in GameManager.DecorationContainer.GetComponentsInChildren<HungryMonster>(true))
            {
                if (!monster.transform.parent.name.Equals("Pre-Placed"))
                {
                    hungryMonster = monster;
                }
            }
            hungryMonster.UpdateFullness();
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld(hungryMonster.progressTokenWhenFull.progressID))
            {
                guard1.gameObject.SetActive(false);
                guard2.gameObject.SetActive(false);
                footprints.SetActive(true);
                Complete();
            }
            else
            {
                // The footprints appear only once the monster is gone.
                footprints.SetActive(false);
            }
        }

        public override void Complete()
        {
            base.Complete();
            // Undoes the 1.6 multiplier that SceneRoutine sets.
            guard1._moveSpeedMultiplier = 1;
            guard2._moveSpeedMultiplier = 1;
            hungryMonster.gameObject.SetActive(false);
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            Player.Instance.SetFullPath(playerPath, 4f, delegate ()
            {
                Player.Instance.facingDirection = Direction.North;
            });

            yield return new WaitForSeconds(1.5f);

            // The first delegate swaps the monster for the footprints, and the second resumes the
            // routine through Continue.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, delegate ()
            {
                hungryMonster.gameObject.SetActive(false);
                footprints.SetActive(true);
            }, delegate ()
            {
                Continue();
            });
            yield return WaitForContinue();

            guard1._moveSpeedMultiplier = 1.6f;
            guard2._moveSpeedMultiplier = 1.6f;
            guard1.SetFullPath(guard1Path1, delegate ()
            {
                guard1.FacingDirection = Direction.North;
            });
            // Only guard2's callback calls Continue, so the routine waits for guard2 alone while
            // guard1 may still be walking.
            guard2.SetFullPath(guard2Path1, delegate ()
            {
                guard2.FacingDirection = Direction.North;
                Continue();
            });
            yield return WaitForContinue();

            yield return new WaitForSeconds(.8f);

            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("Guard");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>()
                {
                    "Holy moly, that beast has some appetite!"
                }
            }, () => Continue(), true, false);
            yield return WaitForContinue();

            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("Guard");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>()
                {
                    "You mean it's awake? Quick, we need to tell the captain!"
                }
            }, () => Continue(), true, false);
            yield return WaitForContinue();

            // Each guard deactivates at the end of its second path, but Complete is called after a
            // fixed 2 s, not when they arrive.
            guard1.SetFullPath(guard1Path2, delegate ()
            {
                guard1.gameObject.SetActive(false);
            });
            guard2.SetFullPath(guard2Path2, delegate ()
            {
                guard2.gameObject.SetActive(false);
            });

            yield return new WaitForSeconds(2f);
            Complete();
        }
    }
}
