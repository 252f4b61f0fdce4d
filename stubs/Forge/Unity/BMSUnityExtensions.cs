// Stand-in for Forge Networking's BMSUnityExtensions (library absent): closeness tests used to stop interpolating.
using System;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public static class BMSUnityExtensions
    {
        public static bool UnityNear(this Vector2 target, Vector2 compare, float threshold)
        {
            return Math.Abs(target.x - compare.x) <= threshold && Math.Abs(target.y - compare.y) <= threshold;
        }

        public static bool UnityNear(this Vector3 target, Vector3 compare, float threshold)
        {
            return Math.Abs(target.x - compare.x) <= threshold && Math.Abs(target.y - compare.y) <= threshold
                && Math.Abs(target.z - compare.z) <= threshold;
        }

        public static bool UnityNear(this float target, float compare, float threshold)
        {
            return Math.Abs(target - compare) <= threshold;
        }

        // Values without a distance (bytes, flags) are near only when equal.
        public static bool UnityNear<T>(this T target, T compare, float threshold)
        {
            return Equals(target, compare);
        }
    }
}
