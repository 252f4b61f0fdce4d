// Stand-in for UnityEngine's Random (engine absent): a seedable xorshift generator, drawn for real.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint _s0;
        private static uint _s1;
        private static uint _s2;
        private static uint _s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        // Restarts the sequence: the same seed always gives the same draws.
        public static void InitState(int seed)
        {
            uint s = unchecked((uint)seed);
            _s0 = s;
            _s1 = unchecked(1812433253u * _s0 + 1u);
            _s2 = unchecked(1812433253u * _s1 + 1u);
            _s3 = unchecked(1812433253u * _s2 + 1u);
            if ((_s0 | _s1 | _s2 | _s3) == 0u)
            {
                _s0 = 1u;
            }
        }

        private static uint NextUInt()
        {
            uint t = _s0 ^ (_s0 << 11);
            _s0 = _s1;
            _s1 = _s2;
            _s2 = _s3;
            _s3 = _s3 ^ (_s3 >> 19) ^ t ^ (t >> 8);
            return _s3;
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)((double)NextUInt() / uint.MaxValue); }
        }

        // A float between min and max, both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int from min up to but not including max; min when the two are equal.
        // With min above max the draw comes from (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            long span = (long)max - min;
            long offset = (long)(NextUInt() % (ulong)Math.Abs(span));
            return (int)(span > 0 ? min + offset : min - offset);
        }

        // A colour whose hue, saturation, value and alpha are each drawn from the given ranges.
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.FromHSV(h, s, v);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
