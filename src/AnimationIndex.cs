using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One body part's current animation frame: the sprite index and the pixel offset that the
    /// part's Animator clips write each frame, read by the player animation layers.
    /// </summary>
    public class AnimationIndex : MonoBehaviour
    {
        public int index;
        public Vector2 offset;
    }
}
