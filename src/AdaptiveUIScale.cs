/*
 * Each frame, sets the CanvasScaler scale factor from the screen width, using four width bands
 * around a configurable base value. The component disables itself when its GameObject has no
 * CanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class AdaptiveUIScale : MonoBehaviour
    {
        [SerializeField]
        private int scale = 3;
        private CanvasScaler canvasScaler;

        private void Awake()
        {
            canvasScaler = GetComponent<CanvasScaler>();
            if (!canvasScaler)
                enabled = false;
        }

        private void LateUpdate()
        {
            // With scale 3, a width of 1280 falls in the second band, so the factor is 2.
            if (Screen.width < 1100)
                canvasScaler.scaleFactor = scale - 2;
            else
            if (Screen.width < 1700)
                canvasScaler.scaleFactor = scale - 1;
            else if (Screen.width < 3000)
                canvasScaler.scaleFactor = scale;
            else
                canvasScaler.scaleFactor = scale + 1;
        }
    }
}
