// Stand-in for DOTween's Sequence (plug-in absent): tweens laid end to end on one timeline, played and looped as one.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        // Puts the tween after everything already in the sequence; from then on the sequence plays it.
        public Sequence Append(Tween t)
        {
            // A rejected tween is skipped silently in this stub, whereas DOTween reports a killed,
            // already nested or late-added tween through its log.
            if (t == null || !t.active || t.parent != null || t == this || startedUp)
            {
                return this;
            }
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.parent = this;
            t.sequenceStart = duration;
            duration += t.SequencedLength;
            children.Add(t);
            return this;
        }

        internal override void Render(int loop, float position, bool fireCallbacks)
        {
            float at = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position;
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                float local = at - child.sequenceStart - child.delay;
                if (local < -TimeEpsilon)
                {
                    if (child.startedUp && (child.elapsed > 0f || child.completed))
                    {
                        child.DoRewind();
                    }
                    continue;
                }
                if (child.TargetGone())
                {
                    continue;
                }
                child.Goto(Math.Max(0f, local), fireCallbacks);
                if (!active)
                {
                    return;
                }
            }
        }

        internal override void OnLoopRestart()
        {
            if (loopType == LoopType.Restart)
            {
                RewindChildren();
            }
        }

        internal override void DoRewind()
        {
            completed = false;
            loopIndex = 0;
            elapsed = 0f;
            RewindChildren();
        }

        void RewindChildren()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                children[i].DoRewind();
            }
        }

        internal override void DoKill()
        {
            active = false;
            foreach (Tween child in children)
            {
                child.DoKill();
            }
        }
    }
}
