/*
 * A Ferris wheel whose wheel spins forever while a ghost bobs up and down. The seats are held at a
 * fixed world orientation.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public class FerrisWheel : Entity
    {
        [SerializeField]
        private float revolutionDuration = 20f;

        [SerializeField]
        private Transform wheel;
        [SerializeField]
        private Transform ghost;

        [SerializeField]
        private List<Transform> seats;

        protected override void Awake()
        {
            base.Awake();

            // Turns the wheel 360° around z, relative to its current angle, in a linear and
            // endless loop. Each turn takes revolutionDuration, 20 s by default.
            wheel.DORotate(new Vector3(0, 0, 360f), revolutionDuration, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear).SetRelative(true).SetLoops(-1);
            // Moving the ghost 1/8 down and back first makes the yoyo below swing it between 1/8
            // below and 1/8 above its placed position.
            ghost.transform.localPosition = new Vector3(ghost.transform.localPosition.x, ghost.transform.localPosition.y - 1f / 8f, ghost.transform.localPosition.z + 1f / 8f);
            ghost.DOMove(new Vector3(0f, 0.25f, -0.25f), 2f).SetEase(Ease.InOutSine).SetRelative(true).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Runs after the wheel has turned this frame, so resetting the seats' world angles to
        /// (-45, 0, 0) keeps them from turning with their parent.
        /// </summary>
        private void LateUpdate()
        {
            foreach (Transform seat in seats)
            {
                seat.eulerAngles = new Vector3(-45f, 0, 0);
            }
        }
    }

}
