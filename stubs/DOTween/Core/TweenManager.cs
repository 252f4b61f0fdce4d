// Stand-in for DOTween's update loop (plug-in absent): keeps the playing tweens and advances them with the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        const int ShakeSeed = 1;

        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        // Random offsets for shakes; its own generator, so shakes leave UnityEngine.Random's sequence alone.
        internal static System.Random shakeRandom = new System.Random(ShakeSeed);

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Ticked += OnTicked;
                Engine.PhysicsStep += OnPhysicsStep;
                Engine.Resetting += OnResetting;
            }
            tweens.Add(tween);
            return tween;
        }

        static void OnTicked()
        {
            Advance(false);
        }

        static void OnPhysicsStep()
        {
            Advance(true);
        }

        // Tweens made during this pass (by callbacks) start moving on the next one.
        static void Advance(bool fixedStep)
        {
            foreach (Tween t in tweens.ToArray())
            {
                // Every update type except Fixed, Late and Manual included, advances on the frame
                // tick here; in DOTween, Late tweens run in LateUpdate and Manual ones only on
                // DOTween.ManualUpdate.
                if (!t.active || t.parent != null || (t.updateType == UpdateType.Fixed) != fixedStep)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.DoKill();
                    continue;
                }
                // DOTween's global and per-tween timeScale are not applied in this stub; only
                // Unity's Time.timeScale scales the step.
                float deltaTime;
                if (fixedStep)
                {
                    deltaTime = t.ignoreTimeScale ? Time.fixedDeltaTime : Time.fixedDeltaTime * Time.timeScale;
                }
                else
                {
                    deltaTime = t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                }
                t.Update(deltaTime);
            }
            Prune();
        }

        static void Prune()
        {
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static int KillAll(bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null)
                {
                    Kill(t, complete);
                    count++;
                }
            }
            Prune();
            return count;
        }

        internal static int KillByTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null && ReferenceEquals(t.target, target))
                {
                    Kill(t, complete);
                    count++;
                }
            }
            Prune();
            return count;
        }

        // With complete, the tween first jumps to its end and fires its end callbacks (not for endless loops).
        internal static void Kill(Tween t, bool complete)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
        }

        static void OnResetting()
        {
            foreach (Tween t in tweens)
            {
                t.DoKill();
            }
            tweens.Clear();
            shakeRandom = new System.Random(ShakeSeed);
        }
    }
}
