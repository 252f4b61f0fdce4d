using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The float at the end of a fishing line. Water tells its rod when it lands in or leaves the
    /// water; fish look for it and bite at it.
    /// </summary>
    public class Bobber : MonoBehaviour
    {
        private Animator _animator;

        /// <summary>
        /// The rod this bobber belongs to, set by the rod when it wakes.
        /// </summary>
        public FishingRod FishingRod { get; set; }

        private void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Switches the bobbing-on-water animation on once the bobber has settled, and off when
        /// it is thrown or pulled in.
        /// </summary>
        public void Bobbing(bool bobbing)
        {
            if (_animator)
            {
                _animator.SetBool("Bobbing", bobbing);
            }
        }
    }
}
