// Stand-in for DOTween's static entry point (plug-in absent): makes sequences and value tweens, kills tweens.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenManager.Add(new DG.Tweening.Sequence());
        }

        // Tweens only the alpha of a colour read by the getter and written by the setter.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = new TweenerCore<Color, Color, ColorOptions>(getter, setter, new Color(0f, 0f, 0f, endValue), duration, ColorPlugin.Instance);
            t.plugOptions.alphaOnly = true;
            return TweenManager.Add(t);
        }

        // Kills every playing tween (Engine.Reset also clears them through Engine.Resetting); answers how many.
        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }
    }
}
