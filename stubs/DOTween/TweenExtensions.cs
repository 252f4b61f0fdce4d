// Stand-in for DOTween's tween controls (plug-in absent): kill, restart and state queries.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // With complete, the tween first jumps to its end and fires its end callbacks. A tween inside a
        // sequence is controlled through the sequence only.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.parent != null)
            {
                return;
            }
            TweenManager.Kill(t, complete);
        }

        // Plays a live tween again from the start, delay included. A killed tween stays dead.
        public static void Restart(this Tween t)
        {
            if (t == null || !t.active || t.parent != null)
            {
                return;
            }
            t.delayElapsed = 0f;
            t.DoRewind();
        }

        // True until the tween is killed or has completed.
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        // True once the tween has played to its end (it stays true after the tween is done with).
        public static bool IsComplete(this Tween t)
        {
            return t != null && t.completed;
        }
    }
}
