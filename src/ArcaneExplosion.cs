/*
 * Expanding burst that grows, fades, flashes its light and then destroys itself, hitting any Rock
 * whose collider touches its trigger. Start drives everything with tweens, so nothing needs to be
 * called after spawning.
 */
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class ArcaneExplosion : Entity
    {
        [SerializeField] private Light _light;
        void Start()
        {
            // Z is multiplied rather than fixed, so the prefab's depth keeps its proportion. The
            // burst grows twelvefold over 0.6 s, then shrinks back to 1, 1, z over 0.4 s, and it
            // is destroyed when the shrink ends, 1.0 s after Start.
            float initialZScale = transform.localScale.z;
            transform.DOScale(new Vector3(12.0f, 12.0f, 12.0f * initialZScale), 0.6f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f * initialZScale), 0.4f).SetEase(Ease.InSine).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            });
            
            Color bubbleColor = Renderer.material.GetColor("_Color");
            // The alpha reaches zero at 0.1 + 0.9 = 1.0 s, the same moment the shrink finishes.
            DOTween.ToAlpha(() => bubbleColor, x => Renderer.material.SetColor("_Color", x), 0.0f, 0.9f)
                .SetDelay(0.1f).SetEase(Ease.InSine);

            DOVirtual.Float(1.0f, 13.0f, 0.65f, value => _light.range = value);
            // The intensity holds until 0.5 s and then falls to zero by 0.65 s, as the range
            // reaches 13.
            DOVirtual.Float(_light.intensity, 0.0f, 0.15f, value => _light.intensity = value).SetDelay(0.5f);
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            var rock = col.GetComponent<Rock>();
            if (rock)
            {
                // The first argument scales with the Mana stat as a percent: Mana 50 gives 6 × 1.5
                // = 9.
                rock.Hit(6.0f * (1.0f+Player.Instance.GetStat(StatType.Mana)/100), 100.0f, true, true, true,0.2f);
            }
        }
    }
}
