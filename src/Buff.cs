using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A timed effect held by an IBuffReceiver. The receiver starts it once, updates it every
    /// physics step and drops it once it is complete. Each kind of buff adds its effect on top
    /// of this timing.
    /// </summary>
    public abstract class Buff
    {
        /// <summary>
        /// How long the buff lasts, in seconds.
        /// </summary>
        protected readonly float duration;

        /// <summary>
        /// Seconds since StartBuff.
        /// </summary>
        protected float timeActive;

        protected Buff(float duration)
        {
            this.duration = duration;
        }

        public virtual void StartBuff()
        {
            timeActive = 0f;
        }

        /// <summary>
        /// Called once per physics step, so it advances by the fixed step.
        /// </summary>
        public virtual void UpdateBuff()
        {
            timeActive += Time.fixedDeltaTime;
        }

        public bool Complete()
        {
            return timeActive >= duration;
        }
    }
}
