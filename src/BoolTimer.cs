using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A flag that rests at one value and flips to the other for a set time after UpdateValue,
    /// e.g. Hurt reads true for 0.35 s after a hit.
    /// </summary>
    public class BoolTimer : MonoBehaviour
    {
        private bool _restingValue;
        private float _endTime = float.NegativeInfinity;
        private bool _unscaled;

        /// <summary>
        /// Sets the resting value and returns this, so it can follow AddComponent.
        /// </summary>
        public BoolTimer Constructor(bool initialValue)
        {
            _restingValue = initialValue;
            _endTime = float.NegativeInfinity;
            return this;
        }

        /// <summary>
        /// The flipped value while the timer runs, the resting value otherwise.
        /// </summary>
        public bool Value
        {
            get
            {
                float now = _unscaled ? Time.unscaledTime : Time.time;
                return now < _endTime ? !_restingValue : _restingValue;
            }
        }

        /// <summary>
        /// Flips the value for the given seconds from now, replacing any running time. With
        /// unscaledTime the time runs on even while Time.timeScale is 0.
        /// </summary>
        public void UpdateValue(float seconds, bool unscaledTime = false)
        {
            _unscaled = unscaledTime;
            _endTime = (unscaledTime ? Time.unscaledTime : Time.time) + seconds;
        }
    }
}
