/*
 * Names animation states; Smile jumps to 2, so Hit, Death and Attack become 3, 4 and 5.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Wish
{
    public enum AnimationState
    {
        Default,
        Smile = 2,
        Hit,
        Death,
        Attack
    }
}
