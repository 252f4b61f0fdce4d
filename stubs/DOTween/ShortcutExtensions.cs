// Stand-in for DOTween's Transform shortcuts (plug-in absent): moves, scales, rotates and shakes that really change the Transform.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The DOTween version of DOMove takes an optional snapping argument that rounds values to
        /// whole numbers. This stub has no such argument, so values are never snapped. The same
        /// holds for DOMoveZ, DOLocalMoveY, DOLocalMoveZ and DOBlendableMoveBy here.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.position, x => target.position = x, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveZ(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.position.z, z =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, p.y, z);
            }, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.z, z =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, p.y, z);
            }, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotationTween(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotationTween(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        // Moves the world position by byValue, adding only this tween's own change each step, so several
        // blendable tweens on one Transform add up instead of overwriting each other.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            return Vector3Tween(target, () => done, x =>
            {
                Vector3 step = x - done;
                done = x;
                target.position = target.position + step;
            }, byValue, duration);
        }

        // As DOBlendableMoveBy, on the local position.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            return Vector3Tween(target, () => done, x =>
            {
                Vector3 step = x - done;
                done = x;
                target.localPosition = target.localPosition + step;
            }, byValue, duration);
        }

        // Shakes the local position around where it was, vibrato times a second, up to strength on x and y.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            ShakeTweener t = new ShakeTweener(target, duration, strength, vibrato, randomness, snapping, fadeOut);
            t.target = target;
            return TweenManager.Add(t);
        }

        // Kills the tweens started on this object (complete: jump them to their end first); answers how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillByTarget(target, complete);
        }

        internal static TweenerCore<float, float, FloatOptions> FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> t = new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, FloatPlugin.Instance);
            t.target = target;
            return TweenManager.Add(t);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> t = new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2Plugin.Instance);
            t.target = target;
            return TweenManager.Add(t);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3Plugin.Instance);
            t.target = target;
            return TweenManager.Add(t);
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTween(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, ColorPlugin.Instance);
            t.target = target;
            return TweenManager.Add(t);
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> RotationTween(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, RotationPlugin.Instance);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return TweenManager.Add(t);
        }
    }
}
