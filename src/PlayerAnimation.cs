/*
 * Plain data bundle of a facing direction, swing, weapon hold and a flag to hide the used item.
 */
using UnityEngine;

namespace Wish
{
    public class PlayerAnimation
    {
        public Direction facingDirection;

        public SwingAnimation swing;

        public WeaponHold hold;

        public bool hideUseItem = false;
    }
}
