/*
 * Shakes this object's position over and over from Awake onward; a new 0.45-second shake starts
 * every 1.4 seconds, and the loop has no exit of its own.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class TrainCameraShake : MonoBehaviour
    {
        private void Awake()
        {
            StartCoroutine(ShakeRoutine());
        }

        private IEnumerator ShakeRoutine()
        {
            while (true)
            {
                transform.DOShakePosition(0.45f, 0.017f, 11, 45, false, true);
                yield return new WaitForSeconds(1.4f);
            }
        }
    }
}
