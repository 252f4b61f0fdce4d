/*
 * Pans a cinematic camera out from the player's view, holds, and then hands the camera back. On
 * initialize it also moves the JourneyToWithergate quest chain from the first quest to the second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class JourneyToWithergateCutscene1 : Cutscene
    {
        [SerializeField] private CinematicCamera cinCamera;

        public override void Initialize()
        {
            base.Initialize();

            // The HasQuest guard means the switch happens only while the first quest is held.
            if (Player.Instance.QuestList.HasQuest("JourneyToWithergate1Quest"))
            {
                Player.Instance.QuestList.CompleteQuest("JourneyToWithergate1Quest");
                Player.Instance.QuestList.StartQuest("JourneyToWithergate2Quest");
            }
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            UIHandler.Instance.HideAllUI();
            yield return new WaitForSeconds(1f);

            cinCamera.cameraSpots[0].location = Player.Instance.CameraController.transform.position;
            cinCamera.cameraSpots[0].zoom = 7.5f;
            cinCamera.gameObject.SetActive(true);
            // Passing Continue makes the routine wait for the pan to finish before the fixed 2.5 s
            // hold.
            cinCamera.CameraRoutine(Continue);
            yield return WaitForContinue();

            yield return new WaitForSeconds(2.5f);

            cinCamera.gameObject.SetActive(false);
            Player.Instance.ResetPlayerCamera(cinCamera.transform.position, 4f);

            yield return new WaitForSeconds(3.5f);

            Complete();
        }
    }
}
