/*
 * Holds four ints for ZeroFormatter, but ToVector4 returns a float Vector4, so values beyond 2^24
 * round. For example, 16777217 comes back as 16777216.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public struct SerializedVector4Int
    {
        [Index(0)] public int x;
        [Index(1)] public int y;
        [Index(2)] public int z;
        [Index(3)] public int w;

        public SerializedVector4Int(int x, int y, int z, int w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        public Vector4 ToVector4()
        {
            return new Vector4(x, y, z, w);
        }
    }
}
