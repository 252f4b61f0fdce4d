/*
 * Swing animation kinds; None is zero, the default, and BirdFlyHigh is eleven, the last.
 */
using UnityEngine;

namespace Wish
{
    public enum SwingAnimation
    {
        None,
        HorizontalSlash,
        VerticalSlash,
        SpellCast,
        SpellCharge,
        ItemHold,
        Water,
        Pull,
        UseItem,
        Push,
        DiagUp,
        BirdFlyHigh
    }
}
