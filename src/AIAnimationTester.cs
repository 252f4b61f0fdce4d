/*
 * Inspector tool for trying out an AI's animation states. On enable it gives its AI reference to
 * every AnimationTest entry. Each entry's Test either sets a permanent looping state or plays a
 * one-shot clip in the chosen direction, optionally with a completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace Wish
{
    public class AIAnimationTester : MonoBehaviour
    {
        public List<AnimationTest> animations;
        public AI ai;

        /// <summary>
        /// Entries hold no AI reference until this runs, so Test only works after the component has
        /// been enabled.
        /// </summary>
        void OnEnable()
        {
            foreach (AnimationTest animationTest in animations)
            {
                animationTest.ai = ai;
            }
        }
    }
    [Serializable]
    public class AnimationTest
    {
        public int animationState;
        public Direction direction;
        public bool loop;
        [HideIf("loop", true)]
        public UnityEngine.AnimationClip animationClip;

        [HideInInspector]
        public AI ai;

        [Button]
        public void Test()
        {
            if (loop)
            {
                ai.SetAnimationStatePermanent(animationState, direction);
            }
            else
            {
                ai.SetAnimationState(animationState, direction, animationClip, null);
            }
        }

        /// <summary>
        /// Same as the button version, but passes onComplete through for non-looping clips; looping
        /// states never call it.
        /// </summary>
        public void Test(UnityAction onComplete = null)
        {
            if (loop)
            {
                ai.SetAnimationStatePermanent(animationState, direction);
            }
            else
            {
                ai.SetAnimationState(animationState, direction, animationClip, onComplete);
            }
        }
    }
}
