using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A held item that swings: Attack starts the swing (the player's swing animation, facing the
    /// aim) and it ends by itself after AttackAnimationDuration, or when FinishAttackAnimation is
    /// called if that duration is negative. Another player's use replays as a swing.
    /// </summary>
    public class Weapon : UseItem
    {
        [SerializeField]
        protected UnityEngine.AnimationClip _attackAnimation;
        [SerializeField]
        protected SwingAnimation _swingAnimation = SwingAnimation.HorizontalSlash;
        /// <summary>
        /// Frames per second the swing is drawn at.
        /// </summary>
        [SerializeField]
        protected float _frameRate = 8;
        /// <summary>
        /// A melee weapon's hit box: switched on, in front of the player, only while a swing lasts.
        /// Tools and spells have none.
        /// </summary>
        [SerializeField]
        protected DamageSource _damageSource;
        protected bool _canAttack = true;

        private float _attackStartTime;
        private PlayerAnimation _playerAnimation;

        public bool Attacking { get; private set; }

        public override bool Using => Attacking;

        /// <summary>
        /// Seconds a swing lasts: the attack clip's length at the player's attack speed. A
        /// negative value holds the swing until FinishAttackAnimation.
        /// </summary>
        protected virtual float AttackAnimationDuration => _attackAnimation ? _attackAnimation.length / AttackSpeed() : 0f;

        /// <summary>
        /// The player's swing speed multiplier: 1 plus the AttackSpeed stat bonus.
        /// </summary>
        public float AttackSpeed()
        {
            return 1f + player.GetStat(StatType.AttackSpeed);
        }

        /// <summary>
        /// A weapon with a hit box swings toward the mouse while the button is held.
        /// </summary>
        public override void Use1()
        {
            if (_damageSource && Attack(GetOffset()))
            {
                Player.useEvent?.Invoke(GetOffset(), null);
            }
        }

        /// <summary>
        /// The aim as an offset from the player's body to the mouse.
        /// </summary>
        public Vector2 GetOffset()
        {
            return Utilities.DirectionFromMouse(Input.mousePosition, player.transform.position + new Vector3(0, Mathf.Sqrt(2.0f) / 2 - player.Graphics.position.z, 0f));
        }

        /// <summary>
        /// Starts a swing toward offset unless one is running (a remote replay always starts).
        /// The player turns to the swing's direction and plays the swing animation.
        /// </summary>
        public bool Attack(Vector2 offset, bool remote = false)
        {
            if (!remote && (!_canAttack || Attacking))
            {
                return false;
            }
            Direction direction = GetAttackDirection(offset);
            Attacking = true;
            _canAttack = false;
            _attackStartTime = Time.time;
            player.facingDirection = direction;
            _playerAnimation = new PlayerAnimation
            {
                facingDirection = direction,
                swing = _swingAnimation,
                hold = WeaponHold.NeutralGrip
            };
            player.SetPlayerAnimation(_playerAnimation);
            if (_damageSource)
            {
                // Only the owner's swing deals damage; a replay shows the swing alone.
                if (remote)
                {
                    _damageSource.SetupForNonLocalPlayer();
                }
                _damageSource.transform.localPosition = Utilities.OffsetFromDirection(direction);
                _damageSource.gameObject.SetActive(true);
            }
            return true;
        }

        /// <summary>
        /// Ends the swing: the player's animation is released and the weapon can swing again.
        /// </summary>
        public void FinishAttackAnimation()
        {
            bool wasAttacking = Attacking;
            Attacking = false;
            _canAttack = true;
            _playerAnimation = null;
            if (_damageSource)
            {
                _damageSource.gameObject.SetActive(false);
            }
            if (wasAttacking && player)
            {
                player.CancelPlayerAnimation();
            }
        }

        /// <summary>
        /// The side the aim points to most: East/West when it is more sideways than up/down.
        /// </summary>
        protected virtual Direction GetAttackDirection(Vector2 offset)
        {
            if (Mathf.Abs(offset.x) > Mathf.Abs(offset.y))
            {
                return offset.x > 0 ? Direction.East : Direction.West;
            }
            return offset.y > 0 ? Direction.North : Direction.South;
        }

        /// <summary>
        /// Replays another player's swing toward the offset they sent.
        /// </summary>
        public override void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
            Attack(offset, true);
        }

        /// <summary>
        /// Keeps the playing swing in step with _swingAnimation (spells change it as they cast)
        /// and ends it once its duration has passed.
        /// </summary>
        private void Update()
        {
            if (!Attacking)
            {
                return;
            }
            if (_playerAnimation != null)
            {
                _playerAnimation.swing = _swingAnimation;
            }
            float duration = AttackAnimationDuration;
            if (duration >= 0 && Time.time - _attackStartTime >= duration)
            {
                FinishAttackAnimation();
            }
        }

        /// <summary>
        /// A weapon put away mid-swing ends the swing.
        /// </summary>
        protected virtual void OnDisable()
        {
            FinishAttackAnimation();
        }
    }
}
