/*
 * A ZeroFormatter struct with three indexed float fields. The constructor sets all three, and
 * ToVector3 returns the matching Unity Vector3.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public struct SerializedVector3
    {
        [Index(0)] public float x;
        [Index(1)] public float y;
        [Index(2)] public float z;

        public SerializedVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }
    }
}
