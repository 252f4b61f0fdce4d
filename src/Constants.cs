/*
 * Shared numeric constants for the world scale, where vertical distances are stretched by the
 * square root of two and sizes are measured in 24ths of a unit.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using UnityEngine;

namespace Wish
{
    public static class Constants
    {
        public const float SQRT_TWO = 1.41421356237f;
        public const float SQRT_TWO_TIMES_24 = 33.941125496954f;
        public const float SQRT_TWO_DIVIDED_24 = 16.9705627484771f;
        public const float ONE_OVER_SQRT_TWO_DIVIDED_24 = 0.058925565098868f;
        public const float ONE_OVER_SQRT_TWO = 0.707106781186557f;
        public const float ONE_OVER_24 = 1f / 24f;
        public const float PIXEL_WIDTH = 1f / 24f;
        public const float TWO_PIXEL_WIDTH = 1f / 12f;
        /// <summary>
        /// Scale that stretches only the Y axis, by SQRT_TWO.
        /// </summary>
        public static readonly Vector3 SCALE = new Vector3(1f, SQRT_TWO, 1f);
    }
}
