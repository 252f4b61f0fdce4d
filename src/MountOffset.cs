/*
 * Data-only component holding separate 2D offsets for a mount and its player.
 */
using UnityEngine;

namespace Wish
{
    public class MountOffset : MonoBehaviour
    {
        public Vector2 mountOffset;
        public Vector2 playerOffset;
    }
}
