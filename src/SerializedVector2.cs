/*
 * A ZeroFormatter struct that stores two floats as indexed public fields. ToVector2 rebuilds a
 * Unity Vector2 from them.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public struct SerializedVector2
    {
        [Index(0)] public float x;
        [Index(1)] public float y;

        public SerializedVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }
    }
}
