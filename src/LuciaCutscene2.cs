/*
 * Walks the player into their newest house. After a fade it places the player below the house
 * portal spot chosen from the HousesPlaced count, paths them up to it, and loads the matching
 * Tier1House scene. The routine waits twice on Continue: first for the fade, then for the scene
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class LuciaCutscene2 : Cutscene
    {
        /// <summary>
        /// Besides the base completion, clears WithinMultipartCutscene, which QuarryCutscene1_Start
        /// sets to true.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            SingletonBehaviour<GameManager>.Instance.EnableUI(false);
            WithinMultipartCutscene = false;
        }

        protected override IEnumerator SceneRoutine()
        {
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 60f, Continue);
            yield return WaitForContinue();
            // The index is HousesPlaced minus one, capped at 7. For example, 3 houses give index 2
            // and scene Tier1House2, and 12 give 7. It is a valid index only when at least one
            // house is recorded.
            int playerHouseNumber = Mathf.Min(SingletonBehaviour<GameSave>.Instance.GetProgressIntWorld("HousesPlaced") - 1, 7);
            Player.Instance.SetPosition(SingletonBehaviour<GameSave>.Instance.CurrentWorld.HousePortalSpots[playerHouseNumber].ToVector2() + new Vector2(0f, -3f));

            var playerPath = new List<PathDescription>();

            string sceneToLoad = "Tier1House" + playerHouseNumber;
            playerPath.Add(new PathDescription
            {
                location = Player.Instance.transform.position,
                teleport = false
            });
            playerPath.Add(new PathDescription
            {
                location = SingletonBehaviour<GameSave>.Instance.CurrentWorld.HousePortalSpots[playerHouseNumber].ToVector2()+new Vector2(0f,-1),
                teleport = false
            });

            // Stored in a static field on ScenePortalSpot before the scene changes.
            ScenePortalSpot.playerHouseNumber = playerHouseNumber;

            DG.Tweening.DOVirtual.DelayedCall(0.3f, () =>
            {
                // The player walks from 3 units below the portal spot to 1 unit below it. Only
                // when that path ends does the scene change start, and its callback resumes the
                // routine.
                Player.Instance.SetFullPath(playerPath, 2.5f,() =>
                {
                    SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(48, 64.75f), sceneToLoad, () => Continue(), null, () =>
                     {
                         Player.Instance.transform.Find("Point Light").gameObject.SetActive(false);
                         Player.Instance.facingDirection = Direction.North;
                     }, true);
                });
            });

            yield return WaitForContinue();
            Complete();
        }
    }
}
