using DG.Tweening;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The player's camera. Cutscenes read its position to start cinematic pans from the current
    /// view, and shake it for impacts.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        [SerializeField] private float _shakeDuration = 0.5f;
        [SerializeField] private float _shakeStrength = 0.15f;
        [SerializeField] private int _shakeVibrato = 12;

        private Tween _shakeTween;

        /// <summary>
        /// Jolts the camera around its place for a moment. A shake still running is finished first
        /// (putting the camera back) so shakes never drift it.
        /// </summary>
        public void ShakeCamera()
        {
            _shakeTween?.Kill(true);
            _shakeTween = transform.DOShakePosition(_shakeDuration, _shakeStrength, _shakeVibrato, 90f, false, true);
        }
    }
}
