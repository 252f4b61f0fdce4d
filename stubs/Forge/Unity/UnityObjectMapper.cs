// Stand-in for Forge Networking's UnityObjectMapper (library absent): adds the engine's vector, quaternion and colour types to the byte mapper.
using System;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public class UnityObjectMapper : ObjectMapper
    {
        private static UnityObjectMapper instance;

        public static new UnityObjectMapper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UnityObjectMapper();
                }
                return instance;
            }
        }

        protected override bool MapBytesOther(BMSByte data, object arg)
        {
            switch (arg)
            {
                case Vector2 v2:
                    WriteFloats(data, v2.x, v2.y);
                    return true;
                case Vector3 v3:
                    WriteFloats(data, v3.x, v3.y, v3.z);
                    return true;
                case Vector4 v4:
                    WriteFloats(data, v4.x, v4.y, v4.z, v4.w);
                    return true;
                case Quaternion q:
                    WriteFloats(data, q.x, q.y, q.z, q.w);
                    return true;
                case Color c:
                    WriteFloats(data, c.r, c.g, c.b, c.a);
                    return true;
            }
            return false;
        }

        protected override bool MapOther(Type type, BMSByte data, out object value)
        {
            if (type == typeof(Vector2))
            {
                value = new Vector2(ReadFloat(data), ReadFloat(data));
                return true;
            }
            if (type == typeof(Vector3))
            {
                value = new Vector3(ReadFloat(data), ReadFloat(data), ReadFloat(data));
                return true;
            }
            if (type == typeof(Vector4))
            {
                value = new Vector4(ReadFloat(data), ReadFloat(data), ReadFloat(data), ReadFloat(data));
                return true;
            }
            if (type == typeof(Quaternion))
            {
                value = new Quaternion(ReadFloat(data), ReadFloat(data), ReadFloat(data), ReadFloat(data));
                return true;
            }
            if (type == typeof(Color))
            {
                value = new Color(ReadFloat(data), ReadFloat(data), ReadFloat(data), ReadFloat(data));
                return true;
            }
            value = null;
            return false;
        }

        private static void WriteFloats(BMSByte data, params float[] values)
        {
            foreach (float value in values)
            {
                WriteFloat(data, value);
            }
        }
    }
}
