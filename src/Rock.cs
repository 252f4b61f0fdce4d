using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A breakable rock: each hit strong enough (power at least the required power) takes damage,
    /// and at no health the rock breaks, dropping its stone and giving mining EXP to the local
    /// player who broke it.
    /// </summary>
    public class Rock : Decoration
    {
        [Header("Rock Settings")]
        [SerializeField]
        protected float _health = 4;

        [SerializeField]
        protected float _requiredPower;

        [SerializeField]
        protected float _experience = 1;

        [SerializeField]
        protected ItemData _itemData;

        /// <summary>
        /// Pieces dropped on breaking, between x and y inclusive.
        /// </summary>
        [SerializeField]
        protected Vector2Int _dropAmount = Vector2Int.one;

        [SerializeField]
        protected ParticleSystem _breakParticle;

        [SerializeField]
        protected AudioClip _rockHitSound;

        [SerializeField]
        protected AudioClip _rockBreakSound;

        /// <summary>
        /// Raised once when the rock breaks.
        /// </summary>
        public UnityAction onRockBreak;

        /// <summary>
        /// True from the breaking hit on; later hits do nothing.
        /// </summary>
        public bool Dying { get; private set; }

        public void Hit(float damage, float power, bool crit, bool hitFromLocalPlayer = true, bool homeIn = false, float homeInDelay = 0.4f)
        {
            if (Dying)
            {
                return;
            }

            if (_breakParticle)
            {
                ParticleManager.Instance.InstantiateParticle(_breakParticle, transform.position + new Vector3(0.5f, -0.15f, -1));
            }

            // A hit below the required power does no damage.
            if (power >= _requiredPower)
            {
                graphics.DOScale(new Vector3(1.1f, 0.9f, 1), 0.35f).From().SetEase(Ease.OutBounce);
                _health -= damage;
                FloatingTextManager.Instance.SpawnFloatingDamageText((int)damage, HitPosition + new Vector3(0, 1.4142135f, -1.4142135f), DamageType.Player, crit);
            }

            if (_health <= 0)
            {
                Die(hitFromLocalPlayer, homeIn, homeInDelay);
            }
            else if (_rockHitSound)
            {
                AudioManager.Instance.PlayOneShot(_rockHitSound, transform.position, 0.25f, 0.1f);
            }
        }

        private void Die(bool hitFromLocalPlayer, bool homeIn, float homeInDelay)
        {
            Dying = true;
            if (_rockBreakSound)
            {
                AudioManager.Instance.PlayOneShot(_rockBreakSound, transform.position, 0.25f, 0.1f);
            }
            onRockBreak?.Invoke();

            // Only the local player's breaking hit removes the saved rock, drops stone and gives
            // EXP; the others only see it go.
            if (hitFromLocalPlayer)
            {
                SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(Position, size, ScenePortalManager.ActiveSceneIndex);

                if (_itemData)
                {
                    int amount = Random.Range(_dropAmount.x, _dropAmount.y + 1);
                    for (int i = 0; i < amount; i++)
                    {
                        Pickup.Spawn(Center, _itemData.id, 1, homeIn, homeInDelay);
                    }
                }
                Player.Instance.AddEXP(ProfessionType.Mining, _experience);
            }
            Destroy(gameObject);
        }
    }
}
