using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Walks the player to the dragon, runs the cinematic camera and hands out the crystal quest.
    /// Complete leaves Roza behind to offer the ride home.
    /// </summary>
    public class TheSunDragonsProtectionCutscene2 : Cutscene
    {
        [SerializeField] private CinematicCamera cinCamera;
        [SerializeField] private List<PathDescription> _playerPath;
        private NPCAI roza;
        
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);

            // Roza is spawned only once the scene completes. She is removed when the ride is taken
            // or when this object is disabled.
            roza = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Roza", new Vector3(116, 87.85802f, 0), "");
            roza.FacingDirection = Direction.West;
            roza.OverrideDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Are you ready to head back?",
                },
                responses = new Dictionary<int, Response>
                {
                    {1, new Response { responseText = () => "I'm ready to go.", action = () =>
                    {
                        // The ride goes to Town9. Roza is destroyed in the scene-change callback,
                        // after the move has begun.
                        SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector3(421.2083f, 312.0143f), "Town9", null, () =>
                        {
                            Player.Instance.facingDirection = Direction.South;
                            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(roza);
                        }, null, true, 1f);
                    }}},
                    {2, new Response { responseText = () => "I'd rather stay.", action =  () =>
                    {
                        // Declining only closes the dialogue, and Roza stays so the ride can be
                        // asked for again.
                        DialogueController.Instance.CancelDialogue();
                    }}}
                }
            });
        }

        private void OnDisable()
        {
            // The ?. skips the call when the NPCManager instance is null.
            if (roza)
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(roza);

        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI(false, true);
            // The walk is not awaited, so the camera and dialogue below start while the player may
            // still be moving. The player faces north on arrival.
            Player.Instance.SetFullPath(_playerPath, 5f, () =>
            {
                Player.Instance.facingDirection = Direction.North;
            });
            yield return new WaitForSeconds(1f);
            
            // The first camera spot is set to the live camera position so the cinematic starts
            // from where the view already is.
            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.cameraSpots[0].zoom = 11.25f;
            cinCamera.gameObject.SetActive(true);
            cinCamera.CameraRoutine();

            yield return new WaitForSeconds(2f);
            DialogueController.Instance.ResetDialogue();
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "It gladdens me to see you coming into your strength, XX. Now I ask you to use your power for the good of Sun Haven." +
                    "[]An unfamiliar energy has emerged in recent days - a dark energy. I believe it to be spreading in our world, but I know not where." +
                    "[]XX, I need to confer with my kin, the other guardian dragons in this region. It is imperative that I seek their knowledge about this darkness. At the very least, I will warn them to stay vigilant." +
                    "[]Still, I must not leave Sun Haven unguarded. I will lay a safeguard spell over the town to offer some protection while I am gone." +
                    "[]For this, XX, I ask your help." +
                    "[]Delve into the forest East of Sun Haven and find a crystal called Glorite. Glorite grows abundantly there, but I need only one." +
                    "[]It is crucial that you not take more than one crystal, XX. The livelihood of the forest animals depends on those crystals." +
                    "[]XX, return with the crystal promptly so I may begin my journey."
                },
                
            }, Continue, true, false);
            yield return WaitForContinue();
            
            // Passing Continue makes the routine wait until the quest completion is handled before
            // starting the next quest.
            Player.Instance.QuestList.CompleteQuest("TheSunDragonsProtection5Quest", Continue);
            yield return WaitForContinue();
            
            Player.Instance.QuestList.StartQuest("TheSunDragonsProtection6Quest");
            cinCamera.gameObject.SetActive(false);
            // The cinematic camera is turned off first, then the player camera takes over from its
            // last position over 2.5.
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position, 2.5f);
            Complete();
        }
    }
}
