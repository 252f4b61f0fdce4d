/*
 * Makes the local player bounce when they land while inside the trigger, and keeps a higher air
 * multiplier for the rest of that jump. Entering subscribes JumpPlayer to the player's OnLand
 * event. Leaving swaps it for RemoveOnLand, which takes the multiplier away at the next landing
 * and then unsubscribes itself. The same FloatRef object is added and later removed, so the
 * player's list can find it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class Trampoline : Entity
    {
        public float jumpMultiplier = 2;
        public float airMultiplier = 1;

        private FloatRef jumpFloatRef;

        private bool inTrampoline;

        protected override void Awake()
        {
            base.Awake();
            jumpFloatRef = new FloatRef
            {
                value = airMultiplier
            };
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            Player player = collider.GetComponent<Player>();
            if (player && player == Player.Instance)
            {
                inTrampoline = true;
                // Only the local player triggers bounces; other players' colliders are ignored.
                Player.Instance.OnLand += JumpPlayer;
            }
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            Player player = collider.GetComponent<Player>();
            if (player && player == Player.Instance)
            {
                inTrampoline = false;
                // The air multiplier added by the last bounce stays until the player next lands
                // outside, and RemoveOnLand then takes it away.
                Player.Instance.OnLand += RemoveOnLand;
                Player.Instance.OnLand -= JumpPlayer;
            }
        }

        private void JumpPlayer()
        {
            if (inTrampoline)
            {
                // The multiplier object goes into the player's list before Jump is called, so this
                // jump already uses it.
                Player.Instance.jumpMultipliers.Add(jumpFloatRef);
                Player.Instance.Jump(jumpMultiplier);
                AudioManager.Instance.PlayOneShot(Prefabs.Instance.mushroomBounceSound, transform.position + new Vector3(0.75f, 0.75f, -1), 0.25f, 0.1f);
            }
        }

        private void RemoveOnLand()
        {
            // Unsubscribes itself, so it runs once per exit.
            Player.Instance.jumpMultipliers.Remove(jumpFloatRef);
            Player.Instance.OnLand -= RemoveOnLand;
        }

        private void OnDisable()
        {
            // Cleans up both the multiplier and both handlers, so a disabled trampoline leaves no
            // effect on the player.
            Player.Instance?.jumpMultipliers.Remove(jumpFloatRef);
            if (Player.Instance)
            {
                Player.Instance.OnLand -= JumpPlayer;
                Player.Instance.OnLand -= RemoveOnLand;
            }
        }
    }
}
