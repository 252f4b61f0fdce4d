/*
 * A dog AI that reacts to an inspector button, or to the Y key checked each physics step, by
 * calling SetPath(0, 1). On completion it holds animation state 3 facing east, and one second
 * later it plays the lick clip as state 4.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class Dog : AI
    { 

        [SerializeField] private UnityEngine.AnimationClip _lickAnimation;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            
            if (Input.GetKeyDown(KeyCode.Y))
            {
                GoToKing();
            }
        }

        [Button]
        public void GoToKing() {
            SetAnimationState(0);
            SetPath(0, 1, () =>
            {
                SetAnimationStatePermanent(3, Direction.East);
                DOVirtual.DelayedCall(1, () =>
                {
                    SetAnimationStateAndBackToPreviousAnimation(4, Direction.East, _lickAnimation, null);
                });
            });
        }
    }
}
