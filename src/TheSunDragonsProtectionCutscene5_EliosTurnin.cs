/*
 * Plays the turn-in with Elios. It shows the Elios object, walks the player and runs the cinematic
 * camera, then plays a speech before completing quest 7 and starting quest 8. A screen fade hides
 * Elios, and the routine waits for that fade's callback. Complete records the day and spawns a
 * temporary Roza NPC whose dialogue either changes scene or closes; OnDisable destroys that NPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class TheSunDragonsProtectionCutscene5_EliosTurnin : Cutscene
    {
        [SerializeField] private CinematicCamera cinCamera;
        [SerializeField] private GameObject Elios;
        [SerializeField] private List<PathDescription> _playerPath;
        
        /// <summary>
        /// Stays null until Complete creates it; read again by the response callback and by
        /// OnDisable.
        /// </summary>
        private NPCAI roza;
        
        public override void Complete()
        {
            base.Complete();
            // Saved under "EliosLeftDay" as the current DayCycle.Day.
            GameSave.Instance.SetProgressIntCharacter("EliosLeftDay", DayCycle.Day);
            roza = NPCManager.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116, 87.85802f, 0), "");
            roza.FacingDirection = Direction.West;
            roza.OverrideDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "Are you ready to head back?"
                },
                responses = new Dictionary<int, Response>(){
                    {1, new Response(){responseText = () => "I'm ready to go.", action = () =>
                    {
                        // Roza is destroyed in the callback passed to ChangeScene, and the player
                        // is turned south.
                        ScenePortalManager.Instance.ChangeScene(new Vector2(421.2083f, 312.0143f), "Town9", null, () =>
                        {
                            Player.Instance.facingDirection = Direction.South;
                            NPCManager.Instance.DestroyTemporaryNPC(roza);
                        });
                    }}},
                    {2, new Response(){responseText = () => "I'd rather stay.", action = () =>
                    {
                        // Only closes the dialogue; Roza stays in place and can be asked again.
                        DialogueController.Instance.CancelDialogue();
                    }}}
                }
            });
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI();
            Elios.SetActive(true);
            
            Player.Instance.SetFullPath(_playerPath, 5f, () =>
            {
                Player.Instance.facingDirection = Direction.North;
            });
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            // Both the position and a fixed zoom of 11.25 are set on the first spot before
            // activation.
            cinCamera.cameraSpots[0].zoom = 11.25f;
            cinCamera.gameObject.SetActive(true);
            cinCamera.CameraRoutine();
            
            yield return new WaitForSeconds(1);
            
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox();
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "Excellent, XX. I will use this crystal's magic to lay a spell of protection over Sun Haven while I am gone.[]"+
                    "You protected our forests, and now your service protects Sun Haven itself. These acts are nothing if not noble.[]"+
                    "Take care of Sun Haven in my absence, XX. I will not be gone long."
                }
            }, Continue, true);
            yield return WaitForContinue();
            
            // Continue is passed as the completion callback, so the wait below resumes after the
            // quest has been completed.
            Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection7Quest", Continue);
            yield return WaitForContinue();
            // Started only after quest 7's completion callback has run.
            Player.Instance.QuestList.StartQuest("TheSunDragonsProtection8Quest");
            cinCamera.gameObject.SetActive(false);
            // The player camera is reset from the cinematic camera's last position over 2.5.
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position, 2.5f);
            // Elios is hidden inside the fade callback, which also calls Continue, so Complete
            // waits until the fade reaches that point.
            ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60f, () =>
            {
                Elios.SetActive(false);
                Continue();
            });
            yield return WaitForContinue();
            
            Complete();
        }

        private void OnDisable()
        {
            // The null-conditional on Instance skips the call when no NPCManager exists, such as
            // during teardown.
            NPCManager.Instance?.DestroyTemporaryNPC(roza);
        }
    }
}
