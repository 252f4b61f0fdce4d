using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// A decoration that player hits wear down. The slider appears on the first hit and shows the
    /// health left as a 0 to 1 fraction; at 0 health Die runs.
    /// </summary>
    public class HealthDecoration : Decoration, IDamageReceiver
    {
        [Header("Health Settings")]
        public float health = 10f;
        public AudioClip deathSound;
        [SerializeField] protected Slider _healthSlider;

        protected float _currentHealth;

        protected override void Awake()
        {
            base.Awake();
            _currentHealth = health;
            if (_healthSlider)
            {
                _healthSlider.value = 1;
                _healthSlider.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only player damage counts, and only while the component is enabled and still standing;
        /// anything else is reported as a miss.
        /// </summary>
        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            if (!enabled || _currentHealth <= 0 || damageInfo.damageType != DamageType.Player)
            {
                return new DamageHit
                {
                    hit = false,
                    damageTaken = 0
                };
            }

            float damage = Mathf.Min(damageInfo.damage, _currentHealth);
            _currentHealth -= damageInfo.damage;

            if (_healthSlider)
            {
                _healthSlider.gameObject.SetActive(true);
                _healthSlider.value = Mathf.Clamp(_currentHealth / health, 0f, 1f);
            }

            if (_currentHealth <= 0)
            {
                Die();
            }

            return new DamageHit
            {
                hit = true,
                damageTaken = damage
            };
        }

        public Vector3 HitPosition => transform.position + new Vector3(0.25f, 0.125f, -0.125f);

        /// <summary>
        /// Plays the death sound and removes the decoration. Subclasses replace this to keep the
        /// object and record the break instead.
        /// </summary>
        public virtual void Die()
        {
            if (deathSound)
            {
                AudioManager.Instance.PlayOneShot(deathSound, transform.position, 0.25f, 0.1f, 1, 1);
            }
            Destroy(gameObject);
        }
    }
}
