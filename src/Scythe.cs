using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A swung blade. While a swing lasts its hitbox (a DamageSource on a trigger, the Scythe hit
    /// type) is switched on in front of the player, so what it sweeps over takes the hit: ripe
    /// crops, cobwebs on trees, breakable forageables.
    /// </summary>
    public class Scythe : Weapon
    {
        [Header("Scythe Settings")]
        [SerializeField] private GameObject _hitbox;

        /// <summary>
        /// How far in front of the player the hitbox sweeps, in world units.
        /// </summary>
        [SerializeField] private float _reach = 0.75f;

        private void Awake()
        {
            _hitbox.SetActive(false);
        }

        /// <summary>
        /// Starts a swing toward the mouse and tells other players about it.
        /// </summary>
        public override void Use1()
        {
            Vector2 offset = GetOffset();
            if (Attack(offset))
            {
                Player.useEvent?.Invoke(offset, null);
            }
        }

        /// <summary>
        /// The hitbox is on exactly while the swing lasts, on the side the player faces (the
        /// tilted view stretches north and south by √2).
        /// </summary>
        private void LateUpdate()
        {
            if (Attacking && !_hitbox.activeSelf)
            {
                Vector2 side;
                switch (player.facingDirection)
                {
                    case Direction.North:
                        side = new Vector2(0, _reach * 1.4142135f);
                        break;
                    case Direction.South:
                        side = new Vector2(0, -_reach * 1.4142135f);
                        break;
                    case Direction.West:
                        side = new Vector2(-_reach, 0);
                        break;
                    default:
                        side = new Vector2(_reach, 0);
                        break;
                }
                _hitbox.transform.position = player.transform.position + (Vector3)side;
            }
            _hitbox.SetActive(Attacking);
        }
    }
}
