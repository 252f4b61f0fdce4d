// Stand-in for DOTween's DOVirtual (plug-in absent): timers and tweened numbers that belong to no object.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        // Calls back once `delay` seconds have passed, on real time unless ignoreTimeScale is false.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            IntervalTween t = new IntervalTween(delay);
            t.onStepComplete = callback;
            t.ignoreTimeScale = ignoreTimeScale;
            return TweenManager.Add(t);
        }

        // Moves a number from `from` to `to` over the duration, handing each step's value to onVirtualUpdate.
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            TweenerCore<float, float, FloatOptions> t = new TweenerCore<float, float, FloatOptions>(
                () => value,
                x =>
                {
                    value = x;
                    onVirtualUpdate?.Invoke(x);
                },
                to, duration, FloatPlugin.Instance);
            return TweenManager.Add(t);
        }
    }
}
