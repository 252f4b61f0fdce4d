// Stand-in for DOTween's easing (plug-in absent): the named ease shapes computed from the usual formulas.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        const float HalfPi = (float)(Math.PI / 2.0);
        /// <summary>
        /// The overshoot is fixed in this stub; DOTween takes it from the tween's overshoot
        /// setting, which defaults to this value.
        /// </summary>
        const float BackOvershoot = 1.70158f;

        // Maps the time fraction t (0..1) to the value fraction; a curve, when given, is used instead.
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
            {
                return curve.Evaluate(t);
            }
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - MathF.Cos(t * HalfPi);
                case Ease.OutSine:
                    return MathF.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return (1f - MathF.Cos(t * MathF.PI)) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InExpo:
                    return MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo:
                    return 1f - MathF.Pow(2f, -10f * t);
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + u * u * ((BackOvershoot + 1f) * u + BackOvershoot);
                case Ease.OutBounce:
                    return OutBounce(t);
                // Eases not listed here, such as InOutCubic, the elastic ones or InBounce, run
                // linearly in this stub, while DOTween gives each its own curve.
                default:
                    return t;
            }
        }

        // A ball dropped onto the end value: one long fall, then three smaller and smaller bounces.
        static float OutBounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
