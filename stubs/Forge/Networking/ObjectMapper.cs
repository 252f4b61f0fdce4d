// Stand-in for Forge Networking's ObjectMapper (library absent): writes primitives, strings and byte arrays into a BMSByte and reads them back (little-endian).
using System;
using System.Text;

namespace BeardedManStudios.Forge.Networking
{
    public class ObjectMapper
    {
        private static ObjectMapper instance;

        public static ObjectMapper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ObjectMapper();
                }
                return instance;
            }
        }

        public BMSByte MapBytes(BMSByte data, params object[] args)
        {
            foreach (object arg in args)
            {
                if (arg == null)
                {
                    throw new ArgumentNullException("args", "Null values cannot be mapped to bytes");
                }
                Write(data, arg);
            }
            return data;
        }

        public T Map<T>(BMSByte data)
        {
            return (T)Map(typeof(T), data);
        }

        public object Map(Type type, BMSByte data)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Map(Enum.GetUnderlyingType(type), data));
            }
            if (type == typeof(byte))
            {
                return data.ReadBytes(1)[0];
            }
            if (type == typeof(sbyte))
            {
                return (sbyte)data.ReadBytes(1)[0];
            }
            if (type == typeof(bool))
            {
                return data.ReadBytes(1)[0] != 0;
            }
            if (type == typeof(char))
            {
                return BitConverter.ToChar(Little(data.ReadBytes(2)), 0);
            }
            if (type == typeof(short))
            {
                return BitConverter.ToInt16(Little(data.ReadBytes(2)), 0);
            }
            if (type == typeof(ushort))
            {
                return BitConverter.ToUInt16(Little(data.ReadBytes(2)), 0);
            }
            if (type == typeof(int))
            {
                return BitConverter.ToInt32(Little(data.ReadBytes(4)), 0);
            }
            if (type == typeof(uint))
            {
                return BitConverter.ToUInt32(Little(data.ReadBytes(4)), 0);
            }
            if (type == typeof(long))
            {
                return BitConverter.ToInt64(Little(data.ReadBytes(8)), 0);
            }
            if (type == typeof(ulong))
            {
                return BitConverter.ToUInt64(Little(data.ReadBytes(8)), 0);
            }
            if (type == typeof(float))
            {
                return BitConverter.ToSingle(Little(data.ReadBytes(4)), 0);
            }
            if (type == typeof(double))
            {
                return BitConverter.ToDouble(Little(data.ReadBytes(8)), 0);
            }
            if (type == typeof(string))
            {
                int length = (int)Map(typeof(int), data);
                return Encoding.UTF8.GetString(data.ReadBytes(length));
            }
            if (type == typeof(byte[]))
            {
                int length = (int)Map(typeof(int), data);
                return data.ReadBytes(length);
            }
            if (type == typeof(BMSByte))
            {
                int length = (int)Map(typeof(int), data);
                return new BMSByte().Append(data.ReadBytes(length));
            }
            object other;
            if (MapOther(type, data, out other))
            {
                return other;
            }
            throw new NotSupportedException("The type " + type + " cannot be mapped from bytes");
        }

        private void Write(BMSByte data, object arg)
        {
            Type type = arg.GetType();
            if (type.IsEnum)
            {
                Write(data, Convert.ChangeType(arg, Enum.GetUnderlyingType(type)));
                return;
            }
            switch (arg)
            {
                case byte b:
                    data.Append(new[] { b });
                    return;
                case sbyte sb:
                    data.Append(new[] { (byte)sb });
                    return;
                case bool flag:
                    data.Append(new[] { flag ? (byte)1 : (byte)0 });
                    return;
                case char c:
                    data.Append(Little(BitConverter.GetBytes(c)));
                    return;
                case short s:
                    data.Append(Little(BitConverter.GetBytes(s)));
                    return;
                case ushort us:
                    data.Append(Little(BitConverter.GetBytes(us)));
                    return;
                case int i:
                    data.Append(Little(BitConverter.GetBytes(i)));
                    return;
                case uint ui:
                    data.Append(Little(BitConverter.GetBytes(ui)));
                    return;
                case long l:
                    data.Append(Little(BitConverter.GetBytes(l)));
                    return;
                case ulong ul:
                    data.Append(Little(BitConverter.GetBytes(ul)));
                    return;
                case float f:
                    data.Append(Little(BitConverter.GetBytes(f)));
                    return;
                case double d:
                    data.Append(Little(BitConverter.GetBytes(d)));
                    return;
                case string text:
                    byte[] encoded = Encoding.UTF8.GetBytes(text);
                    Write(data, encoded.Length);
                    data.Append(encoded);
                    return;
                case byte[] bytes:
                    Write(data, bytes.Length);
                    data.Append(bytes);
                    return;
                case BMSByte buffer:
                    Write(data, buffer.Size);
                    data.Append(buffer);
                    return;
            }
            if (!MapBytesOther(data, arg))
            {
                throw new NotSupportedException("The type " + type + " cannot be mapped to bytes");
            }
        }

        // Engine-specific mappers add their own types here.
        protected virtual bool MapBytesOther(BMSByte data, object arg)
        {
            return false;
        }

        protected virtual bool MapOther(Type type, BMSByte data, out object value)
        {
            value = null;
            return false;
        }

        protected static void WriteFloat(BMSByte data, float value)
        {
            data.Append(Little(BitConverter.GetBytes(value)));
        }

        protected static float ReadFloat(BMSByte data)
        {
            return BitConverter.ToSingle(Little(data.ReadBytes(4)), 0);
        }

        private static byte[] Little(byte[] bytes)
        {
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
