/*
 * Mount the player rides. SetPlayer must run before the other members, because they all use owner,
 * animationLayers or animator from it. SummonMount applies the mount's flags to the player and its
 * animation layers, adds a 1.3 speed multiplier and shows the mount; UnMount reverts each of these
 * and hides it. While mounted, Update shifts the player's layers by playerOffset and feeds facing
 * direction and input speed to the mount's Animator.
 */
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A late execution order runs this Update after default-order scripts in the same frame.
    /// </summary>
    [DefaultExecutionOrder(1000)]
    public class PlayerMount : MonoBehaviour
    {
        public int id = 1;

        public Vector2 playerOffset;

        public bool freezeJumpAnimations = true;

        public bool grabAnimations = true;

        public bool rotateChestDirection = false;

        public bool OnMount { get; private set; }

        /// <summary>
        /// The same instance is added in SummonMount and removed in UnMount, so the multiplier list
        /// gets back the entry it received.
        /// </summary>
        private FloatRef moveSpeed = new FloatRef() { value = 1.3f };

        private PlayerAnimationLayers animationLayers;

        private Player owner;

        private Animator animator;

        private void Update()
        {
            if (!OnMount)
            {
                // When not mounted, the offset is forced back to zero every frame.
                animationLayers.Offset = Vector2.zero;
                return;
            }
            animationLayers.Offset = playerOffset;
            UpdateAnimator();
        }

        private void UpdateAnimator()
        {
            animator.SetInteger("Direction", (int)owner.facingDirection);
            // Speed is the magnitude of the owner's input, so the walk blend follows how far the
            // stick or keys push.
            animator.SetFloat("Speed", owner.input.magnitude);
        }

        public void SetPlayer(Player player)
        {
            owner = player;
            animationLayers = player.AnimationLayers;
            animator = GetComponent<Animator>();
            UpdateAnimator();
        }

        public void SummonMount()
        {
            OnMount = true;
            owner.FreezeWalkAnimations = true;
            owner.moveSpeedMultipliers.Add(moveSpeed);
            animationLayers.rotateChestDirection = rotateChestDirection;
            owner.rotateChestDirection = rotateChestDirection;
            owner.FreezeJumpAnimation = freezeJumpAnimations;
            animationLayers.grabAnimation = grabAnimations;
            gameObject.SetActive(true);
        }

        public void UnMount()
        {
            OnMount = false;
            // UnMount sets every flag to false rather than restoring earlier values.
            owner.FreezeWalkAnimations = false;
            animationLayers.Offset = Vector2.zero;
            owner.moveSpeedMultipliers.Remove(moveSpeed);
            animationLayers.rotateChestDirection = false;
            animationLayers.grabAnimation = false;
            owner.rotateChestDirection = false;
            owner.FreezeJumpAnimation = false;
            gameObject.SetActive(false);
        }
    }
}
