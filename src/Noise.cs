using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Smooth random values for wandering: Perlin noise sampled along time, with the seed picking
    /// a separate row so each AI moves differently.
    /// </summary>
    public static class Noise
    {
        /// <summary>
        /// A value in 0..1 that changes smoothly with x. The same x, seed and offset always give
        /// the same value; offset shifts the row so two axes of one AI differ.
        /// </summary>
        public static float GetNoise(float x, float seed, float offset = 0f)
        {
            return Mathf.Clamp(Mathf.PerlinNoise(x + offset, seed * 10f + offset), 0f, 1f);
        }
    }
}
