/*
 * A ZeroFormatter struct that holds two ints as indexed fields. ToVector2Int converts them back to
 * Unity's Vector2Int without loss.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public struct SerializedVector2Int
    {
        [Index(0)] public int x;
        [Index(1)] public int y;

        public SerializedVector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public Vector2Int ToVector2Int()
        {
            return new Vector2Int(x, y);
        }
    }
}
