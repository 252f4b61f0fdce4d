// Stand-in for ZeroFormatter's ZeroFormatterSerializer (library absent): the entry points that turn a value into bytes and back.
using System;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace ZeroFormatter
{
    public static class ZeroFormatterSerializer
    {
        // The bytes of obj, exactly as long as what was written (a null object is FF FF FF FF).
        public static byte[] Serialize<T>(T obj)
        {
            byte[] bytes = null;
            int size = Formatter<DefaultResolver, T>.Default.Serialize(ref bytes, 0, obj);
            BinaryUtil.FastResize(ref bytes, size);
            return bytes;
        }

        // Reads a T from the start of bytes. Objects come back as lazy views over this array: keep it unchanged
        // while they are in use (setting a fixed-size member writes into it).
        public static T Deserialize<T>(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException(nameof(bytes));
            }
            var tracker = new DirtyTracker();
            return Formatter<DefaultResolver, T>.Default.Deserialize(ref bytes, 0, tracker, out int byteSize);
        }
    }
}
