// Stand-in for DOTween's TextMeshPro shortcuts (plug-in absent): a text's uniform scale tweened on its Transform.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this TMP_Text target, float endValue, float duration)
        {
            Transform transform = target.transform;
            return ShortcutExtensions.Vector3Tween(target, () => transform.localScale, x => transform.localScale = x, new Vector3(endValue, endValue, endValue), duration);
        }
    }
}
