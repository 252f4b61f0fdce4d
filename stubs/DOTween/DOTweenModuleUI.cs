// Stand-in for DOTween's UI module shortcuts (plug-in absent): fades, colours, slider values and anchored positions tweened for real.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTween(target, () => target.color, x => target.color = x, endValue, duration);
        }

        /// <summary>
        /// These shortcuts take no snapping argument, unlike DOTween's DOValue and DOAnchorPos,
        /// which can round the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(target, () => target.value, x => target.value = x, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutExtensions.Vector2Tween(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
        }
    }
}
