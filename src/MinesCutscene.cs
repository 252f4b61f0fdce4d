/*
 * Shows a mines introduction through a cinematic camera. It fades the screen, starts the camera's
 * routine alongside a single tutorial text box, fades again, and then returns control to the
 * player camera. The camera object stays inactive outside the routine, because OnEnable and
 * Complete both switch it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using DG.Tweening;

namespace Wish
{
    public class MinesCutscene : Cutscene
    {
        [SerializeField] private CinematicCamera cineCamera;
        private PathDescription endLocation;

        private void OnEnable()
        {
            cineCamera.gameObject.SetActive(false);
        }

        public override void Complete()
        {
            base.Complete();
            cineCamera.gameObject.SetActive(false);
            UIHandler.Instance.ShowAllUI(false);
        }

        protected override IEnumerator SceneRoutine()
        {
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            yield return WaitForContinue();

            cineCamera.gameObject.SetActive(true);
            cineCamera.CameraRoutine(Continue);

            string copperKey = ItemDatabase.GetItemData(1250).FormattedName;
            string rustyKey = ItemDatabase.GetItemData(1251).FormattedName;

            DialogueController.Instance.SetDefaultBox("");
            // The text box is yielded on first, and the routine then waits for Continue before the
            // closing fade.
            yield return DialogueSingleNoResponse("There are many kinds of rocks, ores, and gems in the mines that become more valuable as you dig deeper.[]A <color=#39CCFF>rusty key</color> hidden on this floor will unlock the next floor temporarily.[]You may craft key at an anvil to unlock the next floor permanently. This floor requires a <color=#39CCFF>copper key</color>.", true);
            yield return WaitForContinue();

            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            yield return WaitForContinue();

            cineCamera.gameObject.SetActive(false);
            // The cinematic camera is switched off first, then its final position is passed when
            // handing control back to the player camera.
            Player.Instance.ResetPlayerCamera(cineCamera.transform.position, 2.5f);

            Complete();
        }
    }
}
