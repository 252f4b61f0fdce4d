// Stand-in for DOTween's chained tween settings (plug-in absent): ease, loops, delay, relative, update, callbacks, From.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeCurve = null;
            }
            return t;
        }

        // The curve maps the time fraction (0..1) to the value fraction.
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null)
            {
                t.easeCurve = animCurve;
            }
            return t;
        }

        // -1 loops for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.parent == null)
            {
                t.loops = loops == 0 ? 1 : loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.parent == null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.parent == null)
            {
                t.delay = delay < 0f ? 0f : delay;
            }
            return t;
        }

        // A relative tween's end value is an offset added to the start value read when it begins.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.startedUp)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        // Fixed tweens advance with the physics step; Normal and Late ones with the frame (after Update).
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            if (t != null)
            {
                t.updateType = updateType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onUpdate = action;
            }
            return t;
        }

        // The target jumps to the given end value now and tweens back to its current value.
        public static T From<T>(this T t) where T : Tweener
        {
            t?.ApplyFrom(false);
            return t;
        }

        // With isRelative the value jumped to is the current value plus the given end value.
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            t?.ApplyFrom(isRelative);
            return t;
        }

        // An alpha tween that starts at the given alpha (set now) and goes to its end alpha.
        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue)
        {
            if (t != null && !t.startedUp)
            {
                Color current = t.getter();
                Color from = new Color(current.r, current.g, current.b, fromAlphaValue);
                Color to = new Color(current.r, current.g, current.b, t.endValue.a);
                if (!t.plugOptions.alphaOnly)
                {
                    to = new Color(t.endValue.r, t.endValue.g, t.endValue.b, t.endValue.a);
                }
                t.SetFromTo(from, to);
            }
            return t;
        }
    }
}
