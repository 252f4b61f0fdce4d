// Stand-in for DOTween's position shake (plug-in absent): a zigzag of random offsets around the start, back at the start when done.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class ShakeTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3 strength;
        readonly int vibrato;
        readonly float randomness;
        readonly bool snapping;
        readonly bool fadeOut;

        Vector3 origin;
        // offsets[0] and the last are zero; between them the shake swings roughly back and forth.
        Vector3[] offsets;

        internal ShakeTweener(Transform transform, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            this.transform = transform;
            this.duration = duration < 0f ? 0f : duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
            easeType = Ease.Linear;
        }

        protected override void Startup()
        {
            origin = transform.localPosition;
            int count = Math.Max(2, (int)Math.Round(vibrato * duration));
            offsets = new Vector3[count + 1];
            System.Random random = TweenManager.shakeRandom;
            float angle = (float)(random.NextDouble() * 360.0);
            for (int i = 1; i < count; i++)
            {
                float size = fadeOut ? 1f - (float)i / count : 1f;
                float radians = angle * MathF.PI / 180f;
                offsets[i] = new Vector3(MathF.Cos(radians) * strength.x, MathF.Sin(radians) * strength.y, MathF.Cos(radians) * strength.z) * size;
                // Each swing heads roughly the opposite way, turned by up to `randomness` degrees.
                angle += 180f + (float)(random.NextDouble() * 2.0 - 1.0) * randomness;
            }
        }

        internal override void Apply(float eased)
        {
            int count = offsets.Length - 1;
            float f = eased * count;
            int i = Math.Min((int)f, count - 1);
            Vector3 a = offsets[i];
            Vector3 b = offsets[i + 1];
            Vector3 p = origin + a + (b - a) * (f - i);
            if (snapping)
            {
                p = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
            }
            transform.localPosition = p;
        }

        // A shake has no end value to come from, so From leaves it as it is.
        internal override void ApplyFrom(bool relative)
        {
        }
    }
}
