/*
 * Sends an NPC flying off once per character. Awake hides it and turns off ground following. On
 * scene load, from day 6 on, if the progress flag is unset, it shows the NPC, walks it along a
 * two-point path and hides it at the end, then sets the flag so it does not repeat.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class VaanFly : MonoBehaviour, IInitializeOnSceneLoad
    {
        public Progress flyProgress;
        public NPCAI vaan;

        public bool useEndSpot;
        public Vector2 endSpot;

        private void Awake()
        {
            vaan.gameObject.SetActive(false);
            vaan.followGround = false;
        }

        public void Initialize()
        {
            // Earlier days return without touching the flag, so the flight can still happen on a
            // later load.
            if (DayCycle.Day < 6)
                return;

            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(flyProgress.progressID))
            {
                MakeVaanFly();
            }
        }

        public int Order => 50;

        private void MakeVaanFly()
        {
            vaan.flying = true;
            vaan.freezeMovementAnimation = true;
            vaan.canInteract = false;

            vaan.gameObject.SetActive(true);
            // The first point is 4 units left of the player; the second is endSpot when useEndSpot
            // is set, otherwise 150 units above the player.
            vaan.SetFullPath(new List<PathDescription>
            {
                new PathDescription{ location = (Vector2)Player.Instance.transform.position + new Vector2(-4, 0)},
                new PathDescription{ location = useEndSpot ? new Vector3(endSpot.x, endSpot.y) : Player.Instance.transform.position + new Vector3(0, 150)},
            }, delegate
            {
                vaan.gameObject.SetActive(false);
            }, 0);
            // The flag is set as soon as the path starts, not when it finishes, so leaving
            // mid-flight still counts as done.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(flyProgress.progressID, true);
        }
    }
}
