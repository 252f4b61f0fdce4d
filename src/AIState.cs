/*
 * Names the behavior states an AI creature can be in, with None first.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Wish {
    public enum AIState
    {
        None,
        Wander,
        Chase,
        Hurt,
        Death,
        Still,
        Pathing,
        Follow,
        Pet,
        Attack
    }
}
