/*
 * Walks the player in, pans a cinematic camera, and plays one long speech. It then completes
 * TheSunDragonsProtection9Quest and starts two follow-up quests before returning the camera.
 * Complete spawns a temporary Roza at a fixed spot with overridden dialogue that offers a trip to
 * Town9 or staying. The roza field is set only in Complete and links that spawn to the cleanup in
 * the travel response and in OnDisable.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class TimeOfNeedCutscene2 : Cutscene
    {
        [SerializeField] private CinematicCamera cinCamera;
        [SerializeField] private List<PathDescription> _playerPath;

        /// <summary>
        /// Created in Complete and null until then.
        /// </summary>
        private NPCAI roza;

        public override void Complete()
        {
            base.Complete();
            // Fixed world position, facing west toward the player's side of the scene.
            roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116, 87.85802f, 0), string.Empty);
            roza.FacingDirection = Direction.West;
            // Replaces Roza's normal dialogue with one question and two responses keyed 1 and 2.
            roza.OverrideDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Are you ready to head back?",
                },
                responses = new Dictionary<int, Response>
                {
                    {1, new Response
                    {
                        responseText = delegate()
                        {
                            return "I'm ready to go.";
                        },
                        action = delegate()
                        {
                            // Sends the player to Town9 at the given position; the last delegate
                            // turns the player south and destroys Roza.
                            SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(421.208313f, 312.0143f), "Town9", null, delegate
                            {
                                Player.Instance.facingDirection = Direction.South;
                                SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(roza);
                            });
                        }
                    }},
                    {2, new Response
                    {
                        responseText = delegate()
                        {
                            return "I'd rather stay.";
                        },
                        action = delegate()
                        {
                            // Staying only closes the dialogue, and Roza remains.
                            DialogueController.Instance.CancelDialogue(true);
                        }
                    }}
                }
            });
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI();
            Player.Instance.SetFullPath(_playerPath, 5f, delegate()
            {
                Player.Instance.facingDirection = Direction.North;
            });

            yield return new WaitForSeconds(1f);

            // The pan starts from the current gameplay camera position, and with no callback the
            // fixed 2 s wait decides when the speech begins.
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.cameraSpots[0].zoom = 11.25f;
            cinCamera.gameObject.SetActive(true);
            cinCamera.CameraRoutine();

            yield return new WaitForSeconds(2f);

            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox(string.Empty);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "At last you're here, XX.[]My suspicions were correct. A powerful spell has been cast over the monster city of Withergate, creating an everlasting darkness.[]This spell prevents my entry into the city, and at its source is the Moon Dragon, Dynus.[]Dynus conceals himself behind the safety of his spell while the darkness spreads over our world. If this spell reaches us, Sun Haven will be shrouded in eternal darkness...[]........[]XX, I believe you have come to Sun Haven for a reason. I gave you my blessing because I sensed a greater power within you.[]Your power and wit is the key to our success. As I myself cannot confront Dynus, it is you who must stop his dark magic, XX.[]I realize I am asking you to walk a dangerous path, but you need not walk it alone.[]For guidance, travel west to the elven city Nel'Vari and find the World Dragon, Nivara. I know the Elven city is mere myth to the Humans, but it is as real as the dirt beneath your feet.[]Gaining entry will be difficult. The entrance to Nel'Vari lies deep in the <b>Western Forest</b>, guarded by a mysterious puzzle. The key to the puzzle, I do not know.[]However, the Elves consider their culture to be sacred. Learning more about the Elves could provide insight to the puzzle's solution.[]I, too, have some teachings that will better prepare you to face Dynus. However, you will need to grow in strength before training with me.[]Ultimately, it is up to you to decide which path to take, but be warned, facing Dynus in your current state would be quite dangerous.[]XX, I suggest you train with Nivara and myself before confronting the Moon Dragon. But of course, this is your journey.[]Go now. Prepare yourself. You must face Dynus and save Sun Haven from a dark fate!",
                }
            }, () => Continue());
            yield return WaitForContinue();

            // The quest changes happen only after the speech reaches Continue, so if the routine
            // stops during the dialogue the quests stay unchanged.
            Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection9Quest");
            Player.Instance.QuestList.StartQuest("TheMysteryOfNelvari1Quest");
            Player.Instance.QuestList.StartQuest("ClearingTheRoad1Quest");
            cinCamera.gameObject.SetActive(false);
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position, 2.5f);

            Complete();
        }

        private void OnDisable()
        {
            // Runs whether or not Complete has spawned Roza; the null-conditional only covers a
            // missing NPCManager.
            SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(roza);
        }
    }
}
