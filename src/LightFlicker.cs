/*
 * Drives a Light's intensity and range each frame from Perlin noise around base values, scaled
 * against the day cycle's global or outside light so the light weakens as ambient light rises.
 * Spot lights multiply by an ambient term, while other light types subtract it. Without a DayCycle
 * instance or its GlobalLight, the base values are applied unchanged. Range is then scaled by the
 * transform's x scale. The component disables itself once no flicker is set in a scene whose
 * settings have no day cycle. The setter methods change the base values, and intensity can be
 * tweened.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public class LightFlicker : MonoBehaviour
    {
        public float intensityFlickerRange;
        public float intensityFlickerRate = 1;
        public float baseIntensity = 1;
        public float radiusFlickerRange;
        public float radiusFlickerRate = 1;
        public float baseRadius = 8;
        public bool followOutsideLight;

        private Light _light;
        /// <summary>
        /// Picked once per instance so lights with the same rates sample different stretches of
        /// noise and don't flicker in unison.
        /// </summary>
        private float _randomTimeOffset;
        /// <summary>
        /// Kept so a new SetIntensityOverTime call can kill the running tween before it starts
        /// another.
        /// </summary>
        private Tween intensityTween;

        private void Awake()
        {
            _light = GetComponent<Light>();
            _randomTimeOffset = Random.Range(0f, 300f);
        }

        private void LateUpdate()
        {
            // A missing Light component makes every later step a no-op.
            if (!_light) return;
            
            if (SingletonBehaviour<DayCycle>.Instance && SingletonBehaviour<DayCycle>.Instance.GlobalLight)
            {
                if (_light.type == LightType.Spot)
                {
                    // Example: base 1, noise 0.5, flicker range 0.4 gives 1.2; ambient 1 gives (1
                    // - 0.2) * 1.25 = 1, so the result is 1.2. At an ambient of 0.2 the light is
                    // zero, and below that the factor goes negative.
                    _light.intensity =
                        (baseIntensity + Mathf.PerlinNoise(Time.time * intensityFlickerRate + _randomTimeOffset, 0) *
                         intensityFlickerRange) *
                        ((followOutsideLight
                             ? SingletonBehaviour<DayCycle>.Instance.OutsideLightIntensity
                             : SingletonBehaviour<DayCycle>.Instance.GlobalLight.intensity) - 0.2f) * 1.25f;
                    
                    // The second noise coordinate 37.357 samples a different row from the
                    // intensity noise, so radius and intensity don't move in lockstep.
                    _light.range = baseRadius +
                                   Mathf.PerlinNoise(Time.time * radiusFlickerRate + _randomTimeOffset, 37.357f) *
                                   radiusFlickerRange;
                }
                else
                {
                    // Example: base 1, noise 0.5, range 0.4, ambient 1 gives 1 + 0.2 - 0.9 = 0.3.
                    // A brighter ambient lowers the light, and the result goes negative once
                    // ambient * 0.9 exceeds the flickered base.
                    _light.intensity =
                        baseIntensity + Mathf.PerlinNoise(Time.time * intensityFlickerRate + _randomTimeOffset, 0) *
                        intensityFlickerRange - (followOutsideLight
                            ? SingletonBehaviour<DayCycle>.Instance.OutsideLightIntensity
                            : SingletonBehaviour<DayCycle>.Instance.GlobalLight.intensity) * 0.9f;
                    _light.range = baseRadius +
                                   Mathf.PerlinNoise(Time.time * radiusFlickerRate + _randomTimeOffset, 37.357f) *
                                   radiusFlickerRange;
                }
            }
            else
            {
                _light.intensity = baseIntensity;
                _light.range = baseRadius;
            }

            // Every branch above assigns range freshly, so this multiply doesn't build up across
            // frames. A scale of 2 doubles the range.
            _light.range *= transform.lossyScale.x;

            // Stopping LateUpdate freezes the light at this frame's values. This only happens
            // outside a scene transition and only when both flicker ranges are non-positive.
            if (!GameManager.SceneTransitioning && radiusFlickerRange <= 0 && intensityFlickerRange <= 0 &&
                SceneSettingsManager.Instance.GetCurrentSceneSettings != null &&
                !SceneSettingsManager.Instance.GetCurrentSceneSettings.hasDayCycle)
                enabled = false;
        }

        #region Editor

        [Button]
        public void UpdateLight()
        {
            // Editor preview that uses noise at its midpoint (0.5) and the non-spot formula
            // against a GameObject named "GlobalLight", whatever this light's type.
            _light = GetComponent<Light>();

            GameObject globalLight = GameObject.Find("GlobalLight");
            if (!globalLight) return;
            if (!globalLight.GetComponent<Light>()) return;

            _light.intensity = baseIntensity + 0.5f * intensityFlickerRange -
                               GameObject.Find("GlobalLight").GetComponent<Light>().intensity * 0.9f;
            _light.range = baseRadius + 0.5f * radiusFlickerRange;
        }

        #endregion

        public void SetIntensity(float intensity)
        {
            // A tween started by SetIntensityOverTime keeps writing baseIntensity until it
            // finishes.
            baseIntensity = intensity;
        }

        public void SetIntensityOverTime(float intensity)
        {
            intensityTween?.Kill();
            // Moves baseIntensity to the target over 0.45 s, and LateUpdate picks up each
            // intermediate value.
            intensityTween = DOVirtual.Float(baseIntensity, intensity, 0.45f, x => { baseIntensity = x; });
        }

        public void SetRange(float range)
        {
            baseRadius = range;
        }

        public void SetFlickerRange(float range)
        {
            // Changes only the radius noise amplitude. Intensity flicker is untouched.
            radiusFlickerRange = range;
        }
    }
}
