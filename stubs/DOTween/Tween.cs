// Stand-in for DOTween's Tween (plug-in absent): a timed animation with delay, loops and callbacks, advanced by the engine's frame loop.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        // Frame times are floats: sixty steps of 1/60 s may add up to a hair under one second. A time this
        // close to an end counts as reaching it.
        internal const float TimeEpsilon = 0.0001f;

        // Fired once, when the last loop ends (scripts may add to it with +=).
        public TweenCallback onComplete;

        // Fired after every step of the tween.
        internal TweenCallback onUpdate;

        // Fired at the end of every loop (a delayed call's callback).
        internal TweenCallback onStepComplete;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool ignoreTimeScale;

        // False once killed (by Kill, by completing, or because its target was destroyed).
        internal bool active = true;
        internal bool completed;

        // Set when the tween was appended to a sequence, which then plays it.
        internal Sequence parent;
        internal float sequenceStart;

        internal bool startedUp;
        internal float delayElapsed;
        // Time played since the delay ended, over all loops.
        internal float elapsed;
        // The loop being played; equals loops once complete.
        internal int loopIndex;

        internal float LoopsDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // The room a tween takes inside a sequence: its delay and all its loops.
        internal float SequencedLength
        {
            get { return delay + duration * Math.Max(1, loops); }
        }

        // Reads the start values, once, when the tween first plays after its delay. Timers and
        // sequences have none of their own.
        protected virtual void Startup()
        {
        }

        // Puts the target where the tween is `position` seconds into loop number `loop`.
        internal abstract void Render(int loop, float position, bool fireCallbacks);

        // Called as a new loop begins; a sequence puts its parts back to their start there.
        internal virtual void OnLoopRestart()
        {
        }

        // One step of a tween playing on its own.
        internal void Update(float deltaTime)
        {
            if (!active)
            {
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay - TimeEpsilon)
                {
                    return;
                }
                deltaTime = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            Goto(elapsed + deltaTime, true);
        }

        // Moves the tween to `to` seconds after its delay. Going forward fires the callbacks of every
        // loop end passed; going back (a rewind) fires none.
        internal void Goto(float to, bool fireCallbacks)
        {
            if (!active)
            {
                return;
            }
            if (!startedUp)
            {
                startedUp = true;
                try
                {
                    Startup();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween could not read its start value and was killed: " + e.Message);
                    DoKill();
                    return;
                }
            }
            float end = LoopsDuration;
            if (to > end - TimeEpsilon)
            {
                to = end;
            }
            if (to < elapsed)
            {
                elapsed = to;
                completed = false;
                loopIndex = duration > 0f ? (int)(to / duration) : 0;
                Render(loopIndex, to - loopIndex * duration, false);
                return;
            }
            if (completed)
            {
                return;
            }
            while (true)
            {
                if (duration > 0f)
                {
                    float loopEnd = (loopIndex + 1) * duration;
                    if (to < loopEnd - TimeEpsilon)
                    {
                        break;
                    }
                    elapsed = loopEnd;
                }
                else
                {
                    elapsed = to;
                }
                Render(loopIndex, duration, fireCallbacks);
                if (!active)
                {
                    return;
                }
                loopIndex++;
                if (loops >= 0 && loopIndex >= loops)
                {
                    completed = true;
                    if (fireCallbacks)
                    {
                        if (!Fire(onUpdate) || !Fire(onStepComplete) || !Fire(onComplete))
                        {
                            return;
                        }
                    }
                    if (parent == null)
                    {
                        DoKill();
                    }
                    return;
                }
                if (fireCallbacks && !Fire(onStepComplete))
                {
                    return;
                }
                OnLoopRestart();
                if (duration <= 0f)
                {
                    // A loop of no length: one loop per step.
                    if (fireCallbacks)
                    {
                        Fire(onUpdate);
                    }
                    return;
                }
            }
            elapsed = Math.Max(to, elapsed);
            Render(loopIndex, elapsed - loopIndex * duration, fireCallbacks);
            if (active && fireCallbacks)
            {
                Fire(onUpdate);
            }
        }

        // Calls a callback; an error inside it is logged and the tween goes on. Answers whether the
        // tween is still alive afterwards (a callback may kill it).
        internal bool Fire(TweenCallback callback)
        {
            if (callback != null)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return active;
        }

        // Back to the start of the first loop, without callbacks.
        internal virtual void DoRewind()
        {
            completed = false;
            loopIndex = 0;
            elapsed = 0f;
            if (startedUp)
            {
                Render(0, 0f, false);
            }
        }

        internal void DoComplete()
        {
            if (!active || parent != null || loops < 0)
            {
                return;
            }
            delayElapsed = delay;
            Goto(LoopsDuration, true);
        }

        internal virtual void DoKill()
        {
            active = false;
        }

        internal bool TargetGone()
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            return !ReferenceEquals(obj, null) && obj == null;
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Render(int loop, float position, bool fireCallbacks)
        {
            float t = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            try
            {
                Apply(EaseCurves.Evaluate(easeType, easeCurve, t));
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween could not set its value and was killed: " + e.Message);
                DoKill();
            }
        }

        // Sets the target's value for the eased fraction `eased` (0 at the start, 1 at the end).
        internal abstract void Apply(float eased);

        // Swaps start and end: the target jumps to the given value now and tweens back to where it was.
        internal abstract void ApplyFrom(bool relative);
    }

    // A tween that only waits (a delayed call): its callback fires at the end of each loop.
    internal sealed class IntervalTween : Tween
    {
        internal IntervalTween(float interval)
        {
            duration = Math.Max(0f, interval);
            easeType = Ease.Linear;
        }

        // Waiting changes nothing on screen; the callback is fired by Goto at the loop's end.
        internal override void Render(int loop, float position, bool fireCallbacks)
        {
        }
    }
}
