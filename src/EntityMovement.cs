/*
 * Simulates a jump height kept apart from ground position. Jump or KnockBack set an upward speed,
 * LateUpdate adds that speed into JumpHeight each frame while the speed decays, and StopJump
 * resets all of it.
 */
using UnityEngine.Events;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public class EntityMovement : MonoBehaviour
    {
        [SerializeField] float _jumpPower = 10;
        [SerializeField] float _jumpDuration = 1.25f;

        float _jumpMultiplier = 1;

        float _currentHeight;
        float _currentJumpPower;
        bool _jumping;
        float _currentGroundLevel;

        public float JumpHeight => _currentHeight;

        public UnityAction OnLand;

        void LateUpdate()
        {
            if(_jumping)
            {
                _currentHeight += _currentJumpPower * Time.deltaTime;
                // Speed drops by 60 / _jumpDuration per second, divided by the multiplier (floored
                // at 0.1). With defaults and multiplier 1 that is 48 per second, so a jump of 10
                // peaks after about 0.21 s.
                _currentJumpPower -= Time.deltaTime / _jumpDuration * 60 / Mathf.Max(_jumpMultiplier, 0.1f);
            }
        }

        public void Jump(float multiplier = 1)
        {
            _currentJumpPower = _jumpPower * multiplier;
            _jumping = true;
        }

        public void StopJump()
        {
            _currentJumpPower = 0;
            _currentHeight = 0;
            _jumping = false;
        }

        public void KnockBack(float power)
        {
            // Subtracting the current height means a knockback in mid-air starts with less speed
            // than one from the ground.
            _currentJumpPower = power - _currentHeight;
            _jumping = true;
        }

        public void Move(Vector2 direction)
        {

        }

        public void SetJumpMultiplier(float multiplier)
        {
            _jumpMultiplier = multiplier;
        }
    }
}
