/*
 * Spawns short-lived world-space numbers. The public methods pick a colour and a string, then all
 * go through Spawn. Spawn instantiates the prefab, tweens it up by Rise over Duration while fading
 * its alpha from 1 to 0, and schedules its destruction after the same Duration. The move, the fade
 * and the removal therefore all end together.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Numbers that pop up in the world (damage dealt or taken, heals, money gained): each rises
    /// for a second while fading out, then is removed.
    /// </summary>
    public class FloatingTextManager : SingletonBehaviour<FloatingTextManager>
    {
        /// <summary>
        /// Shared by the move, the fade and Destroy, so changing it keeps all three in step.
        /// </summary>
        private const float Duration = 1f;
        private const float Rise = 1f;

        [SerializeField]
        private TMP_Text _floatingTextPrefab;

        [SerializeField]
        private Color _playerDamageColor = Color.white;
        [SerializeField]
        private Color _critColor = new Color(1f, 0.85f, 0.2f, 1f);
        [SerializeField]
        private Color _enemyDamageColor = new Color(1f, 0.25f, 0.25f, 1f);
        [SerializeField]
        private Color _healColor = new Color(0.3f, 1f, 0.3f, 1f);
        [SerializeField]
        private Color _bleedColor = new Color(0.6f, 0f, 0f, 1f);
        [SerializeField]
        private Color _manaColor = new Color(0.3f, 0.5f, 1f, 1f);
        [SerializeField]
        private Color _currencyColor = Color.white;

        /// <summary>
        /// Damage shows as the number, a heal as "+n"; a critical hit gets "!", its own colour and
        /// a larger size.
        /// </summary>
        public void SpawnFloatingDamageText(int damage, Vector3 position, DamageType damageType, bool crit = false)
        {
            Color color;
            // The crit colour applies only in the default branch. An enemy, heal, bleed or mana
            // number keeps its own colour even when crit is true, but still gets the "!" and the
            // larger scale.
            switch (damageType)
            {
                case DamageType.Enemy:
                    color = _enemyDamageColor;
                    break;
                case DamageType.Heal:
                    color = _healColor;
                    break;
                case DamageType.PlayerBleed:
                    color = _bleedColor;
                    break;
                case DamageType.UseMana:
                    color = _manaColor;
                    break;
                default:
                    color = crit ? _critColor : _playerDamageColor;
                    break;
            }
            // For example, a heal of 12 reads "+12" and a critical hit of 40 reads "40!".
            string text = (damageType == DamageType.Heal ? "+" : "") + damage + (crit ? "!" : "");
            TMP_Text floatingText = Spawn(text, position, color);
            if (crit)
            {
                // Multiplies the instance's spawned scale, so a crit is 25% larger than a normal
                // number.
                floatingText.transform.localScale *= 1.25f;
            }
        }

        public void SpawnFloatingGoldText(int coins, Vector3 position)
        {
            SpawnCurrency(coins, Item.GOLD_ICON, position);
        }

        public void SpawnFloatingTicketsText(int tickets, Vector3 position)
        {
            SpawnCurrency(tickets, Item.TICKET_ICON, position);
        }

        public void SpawnFloatingOrbsText(int orbs, Vector3 position)
        {
            SpawnCurrency(orbs, Item.ORB_ICON, position);
        }

        /// <summary>
        /// A gain shows as "+n", a cost as "-n"; an amount of nothing shows nothing.
        /// </summary>
        private void SpawnCurrency(int amount, string icon, Vector3 position)
        {
            if (amount != 0)
            {
                // Negative ints already format with their minus sign, so only positive amounts get
                // a prefix: 5 gives "+5" and -3 gives "-3", each followed by the icon string.
                Spawn((amount > 0 ? "+" : "") + amount + icon, position, _currencyColor);
            }
        }

        private TMP_Text Spawn(string text, Vector3 position, Color color)
        {
            TMP_Text floatingText = Instantiate(_floatingTextPrefab, position, Quaternion.identity);
            floatingText.text = text;
            floatingText.color = color;
            floatingText.transform.DOMove(position + Vector3.up * Rise, Duration);
            // Each tick rebuilds the colour from the passed-in colour, keeping RGB and replacing
            // alpha. The Unity null check skips a tick once the object has been destroyed, because
            // Destroy and the fade end at the same moment.
            DOVirtual.Float(1f, 0f, Duration, alpha =>
            {
                if (floatingText)
                {
                    floatingText.color = new Color(color.r, color.g, color.b, alpha);
                }
            });
            Destroy(floatingText.gameObject, Duration);
            return floatingText;
        }
    }
}
