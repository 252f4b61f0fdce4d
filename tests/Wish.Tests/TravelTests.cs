/*
 * Walks the player into named portal triggers, then checks which scene ends up active, where the
 * player lands, and that the fade and transition have finished. The shop test moves the clock to
 * show opening hours gating a door, and the sewer test sets a progress flag to show a locked
 * portal opening.
 */
using UnityEngine;
using Xunit;

namespace Wish.Tests
{
    public class TravelTests : WorldRig
    {
        /// <summary>
        /// Puts the player on the portal and runs two seconds, so the trigger, the scene change and
        /// the fade can play out.
        /// </summary>
        static void WalkInto(string portal)
        {
            Player.Instance.transform.position = GameObject.Find(portal).transform.position;
            Engine.Run(2f);
        }

        [Fact]
        public void WalkingIntoAPortalLoadsTheTargetSceneAndPlacesThePlayer()
        {
            Start(Speed.x0);
            WalkInto("ToFarm");
            Assert.Equal("2playerfarm", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("2playerfarm", new Vector2(30, 40)), (Vector2)Player.Instance.transform.position);
            Assert.False(GameManager.SceneTransitioning);
            // An alpha of 0 means the fade has fully cleared; BarDoor belongs to Town9, so it is
            // gone once the farm is loaded.
            Assert.Equal(0f, ScenePortalManager.Instance.screenFade.color.a);
            Assert.Null(GameObject.Find("BarDoor"));
            Assert.NotNull(GameObject.Find("ToTown"));
        }

        [Fact]
        public void AClosedShopRefusesAndAnOpenOneLetsInAndItsExitReturns()
        {
            DayCycle dayCycle = Start(Speed.x0);
            // At 9:00 the bar refuses entry and the player stays in Town9; at 13:00 on the same
            // day the same door lets them in.
            dayCycle.Time = new System.DateTime(1, 2, 1, 9, 0, 0);
            WalkInto("BarDoor");
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);

            // Moving off the door and running a second takes the player out of its trigger, so the
            // next walk-in counts as a new entry.
            Player.Instance.transform.position = In("Town9", Vector3.zero);
            Engine.Run(1f);
            dayCycle.Time = new System.DateTime(1, 2, 1, 13, 0, 0);
            WalkInto("BarDoor");
            Assert.Equal("Bar", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("Bar", new Vector2(5, 1)), (Vector2)Player.Instance.transform.position);

            WalkInto("BarExit");
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);
            Assert.Equal((Vector2)In("Town9", new Vector2(10, 7.5f)), (Vector2)Player.Instance.transform.position);
        }

        [Fact]
        public void ALockedPortalOpensOnlyOnceItsProgressIsSet()
        {
            Start(Speed.x0);
            WalkInto("SewerGrate");
            Assert.Equal("Town9", ScenePortalManager.ActiveSceneName);

            Player.Instance.transform.position = In("Town9", Vector3.zero);
            Engine.Run(1f);
            // The grate stays shut until this character flag is set.
            GameSave.Instance.SetProgressBoolCharacter("JourneyToWithergateCutscene2");
            WalkInto("SewerGrate");
            Assert.Equal("Sewer", ScenePortalManager.ActiveSceneName);
        }
    }
}
