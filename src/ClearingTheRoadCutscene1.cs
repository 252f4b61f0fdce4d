/*
 * Runs a scripted scene in which two guards and a temporary Nathaniel NPC talk about the monster,
 * the guards walk to their posts, and Nathaniel warns the player before leaving. The guards'
 * resting state is the last waypoint of their paths, facing south: OnEnable and Complete both put
 * them there, while SceneRoutine starts them at the first waypoint and walks them back. Nathaniel
 * is spawned as a temporary NPC at the start of his first path and destroyed by Complete or
 * OnDisable. Initialize jumps straight to Complete when the monster's full-progress flag is
 * already set in the world save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class ClearingTheRoadCutscene1 : Cutscene
    {
        [SerializeField] private CinematicCamera cinCamera;
        [SerializeField] private List<PathDescription> _playerPath;
        [SerializeField] private List<PathDescription> guard1Path;
        [SerializeField] private List<PathDescription> guard2Path;
        [SerializeField] private List<PathDescription> nathanielPath1;
        [SerializeField] private List<PathDescription> nathanielPath2;
        [SerializeField] private NPCAI guard1;
        [SerializeField] private NPCAI guard2;
        /// <summary>
        /// Only this object's transform is used, as the spawn point; the Nathaniel the player sees
        /// is the temporary NPC in nathanielAI, and this object is hidden in OnEnable.
        /// </summary>
        [SerializeField] private NPCAI nathaniel;

        private NPCAI nathanielAI;
        private HungryMonster hungryMonster;

        private void OnEnable()
        {
            // The last waypoint is each guard's post; an empty path list throws here.
            guard1.transform.position = guard1Path[guard1Path.Count - 1].location;
            guard2.transform.position = guard2Path[guard2Path.Count - 1].location;

            guard1.FacingDirection = Direction.South;
            guard2.FacingDirection = Direction.South;
            nathaniel.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Unity's bool conversion is false when no NPC was spawned or it has already been
            // destroyed, and the null-conditional Instance tolerates a missing NPCManager during
            // teardown.
            if (nathanielAI)
            {
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(nathanielAI);
            }
        }

        public override void Initialize()
        {
            // Inactive children are included, and each monster whose parent is not named
            // "Pre-Placed" overwrites the previous one, so the last match in hierarchy order wins
            // and no match leaves the field null.
            foreach (var monster in GameManager.DecorationContainer.GetComponentsInChildren<HungryMonster>(true))
            {
                if (!monster.transform.parent.name.Equals("Pre-Placed"))
                {
                    hungryMonster = monster;
                }
            }

            if (hungryMonster)
            {
                hungryMonster?.UpdateFullness();
                // If the monster was already fed, the scene is completed before base.Initialize
                // runs, which puts the guards at their posts without playing anything.
                if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld(hungryMonster.progressTokenWhenFull.progressID))
                {
                    Complete();
                }
            }

            base.Initialize();
        }

        public override void Complete()
        {
            base.Complete();

            guard1.transform.position = guard1Path[guard1Path.Count - 1].location;
            guard2.transform.position = guard2Path[guard2Path.Count - 1].location;

            guard1.FacingDirection = Direction.South;
            guard2.FacingDirection = Direction.South;

            if (nathanielAI)
            {
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(nathanielAI);
            }

            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI();
            // The guards start at waypoint 0 so that their later walk ends where OnEnable and
            // Complete place them; nathanielPath1 must hold at least one entry.
            guard1.transform.position = guard1Path[0].location;
            guard2.transform.position = guard2Path[0].location;
            nathaniel.transform.position = nathanielPath1[0].location;
            // The NPC is stored so that Complete and OnDisable can destroy it.
            nathanielAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Nathaniel", nathaniel.transform.position, string.Empty);
            guard1.FacingDirection = Direction.South;
            guard2.FacingDirection = Direction.South;
            nathanielAI.FacingDirection = Direction.North;
            Player.Instance.SetFullPath(_playerPath, 5f, delegate ()
            {
                Player.Instance.facingDirection = Direction.North;
            });

            yield return new WaitForSeconds(1f);

            // The first camera spot is set to the current gameplay camera position so the pan
            // starts from the player's view. No callback is passed, so the fixed 2 s wait, not the
            // end of the pan, decides when dialogue starts.
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.cameraSpots[0].zoom = 7.5f;
            cinCamera.gameObject.SetActive(true);
            cinCamera.CameraRoutine();

            yield return new WaitForSeconds(2f);

            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("Guard");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Sir! What should we do about this big ugly thing?"
                }
            }, () => Continue());
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(nathanielAI.Bust, nathanielAI._bustOffset, nathanielAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "It doesn't seem to be an immediate threat. Better to be safe than sorry though. Keep an eye on it while I make a report."
                }
            }, () => Continue());
            yield return WaitForContinue();

            DialogueController.Instance.SetDefaultBox("Guards");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Yes, sir!"
                }
            }, () => Continue());
            yield return WaitForContinue();

            //Cut back to gameplay
            cinCamera.gameObject.SetActive(false);
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position, 4f);

            // Only Nathaniel's arrival calls Continue, so the wait below ends when he finishes
            // nathanielPath1, whatever the guards are doing; the guards set off 1.75 s after him.
            nathanielAI.SetFullPath(nathanielPath1, () => Continue());
            nathanielAI._moveSpeedMultiplier = 1.3f;
            yield return new WaitForSeconds(1.75f);
            guard1.SetFullPath(guard1Path, delegate
            {
                guard1.FacingDirection = Direction.South;
            });
            guard2.SetFullPath(guard2Path, delegate
            {
                guard2.FacingDirection = Direction.South;
            });
            yield return WaitForContinue();

            nathanielAI.FacingDirection = Direction.West;
            yield return new WaitForSeconds(.7f);
            Player.Instance.facingDirection = Direction.East;

            DialogueController.Instance.SetDialogueBustVisuals(nathanielAI.Bust, nathanielAI._bustOffset, nathanielAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "XX! Be careful, there's a large monster blocking the road north. It's asleep right now, but who knows what it will do when it wakes up."
                }
            }, () => Continue());
            yield return WaitForContinue();

            yield return new WaitForSeconds(.3f);
            // Nathaniel walks his second path, and Complete then removes him and restores the UI.
            nathanielAI.SetFullPath(nathanielPath2, () => Continue());
            yield return WaitForContinue();
            Complete();
        }
    }
}
