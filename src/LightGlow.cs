/*
 * Fades a sprite's alpha each frame against the day cycle's global or outside light, starting from
 * the alpha the sprite had at Awake. Normal mode fades out as light rises, and inverse mode fades
 * in.
 */
using UnityEngine;

namespace Wish
{
    public class LightGlow : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        public bool inverse;
        public bool followOutsideLight;
        private float alpha;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            // Read once, so any later change to the sprite's alpha is overwritten by LateUpdate.
            alpha = _spriteRenderer.color.a;
        }

        private void LateUpdate()
        {
            // Without a DayCycle or its GlobalLight, the color is left as it is.
            if (SingletonBehaviour<DayCycle>.Instance && SingletonBehaviour<DayCycle>.Instance.GlobalLight)
            {
                // Lerp clamps t = light * 1.4 - 0.5, so a light of about 0.357 or less gives full
                // alpha and about 1.071 or more gives zero. A light of 0.5 gives t = 0.2, which is
                // alpha * 0.8 here or alpha * 0.2 in inverse mode.
                if (!inverse)
                    _spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g,
                        _spriteRenderer.color.b,
                        Mathf.Lerp(alpha, 0,
                            (followOutsideLight
                                 ? SingletonBehaviour<DayCycle>.Instance.OutsideLightIntensity
                                 : SingletonBehaviour<DayCycle>.Instance.GlobalLight.intensity) * 1.4f - 0.5f));
                else
                    _spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g,
                        _spriteRenderer.color.b,
                        Mathf.Lerp(0, alpha,
                            (followOutsideLight
                                 ? SingletonBehaviour<DayCycle>.Instance.OutsideLightIntensity
                                 : SingletonBehaviour<DayCycle>.Instance.GlobalLight.intensity) * 1.4f - 0.5f));
            }
        }
    }
}
