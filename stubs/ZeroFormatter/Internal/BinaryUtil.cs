// Stand-in for ZeroFormatter's BinaryUtil (library absent): little-endian reads and writes into a growable byte[].
using System;
using System.Buffers.Binary;
using System.Text;

namespace ZeroFormatter.Internal
{
    /// <summary>
    /// Every write first grows the array through EnsureCapacity and returns its byte count, which
    /// callers add to their offset. Reads never grow it, so reading past the end throws. Growth
    /// doubles the length unless that is still too short: a 10-byte array asked for 4 bytes at
    /// offset 8 becomes 20 bytes, and one asked for 30 bytes at offset 0 becomes 30. FastResize
    /// sets the exact length instead, and can also shrink the array.
    /// </summary>
    public static class BinaryUtil
    {
        static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        // Makes bytes hold at least offset + appendLength bytes; a null array is created.
        // Added bytes are zero, which the object layout relies on (an unwritten slot means "absent").
        public static void EnsureCapacity(ref byte[] bytes, int offset, int appendLength)
        {
            int needed = offset + appendLength;
            if (needed < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(appendLength), "ZeroFormatter buffer would exceed 2 GB.");
            }
            if (bytes == null)
            {
                bytes = new byte[needed];
                return;
            }
            if (bytes.Length >= needed)
            {
                return;
            }
            int grown = bytes.Length * 2;
            if (grown < needed || grown < 0)
            {
                grown = needed;
            }
            Array.Resize(ref bytes, grown);
        }

        public static void FastResize(ref byte[] bytes, int newSize)
        {
            if (bytes == null)
            {
                bytes = new byte[newSize];
                return;
            }
            if (bytes.Length != newSize)
            {
                Array.Resize(ref bytes, newSize);
            }
        }

        public static int WriteBoolean(ref byte[] bytes, int offset, bool value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = value ? (byte)1 : (byte)0;
            return 1;
        }

        public static bool ReadBoolean(ref byte[] bytes, int offset)
        {
            return bytes[offset] != 0;
        }

        public static int WriteByte(ref byte[] bytes, int offset, byte value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = value;
            return 1;
        }

        public static byte ReadByte(ref byte[] bytes, int offset)
        {
            return bytes[offset];
        }

        public static int WriteSByte(ref byte[] bytes, int offset, sbyte value)
        {
            EnsureCapacity(ref bytes, offset, 1);
            bytes[offset] = unchecked((byte)value);
            return 1;
        }

        public static sbyte ReadSByte(ref byte[] bytes, int offset)
        {
            return unchecked((sbyte)bytes[offset]);
        }

        public static int WriteInt16(ref byte[] bytes, int offset, short value)
        {
            EnsureCapacity(ref bytes, offset, 2);
            BinaryPrimitives.WriteInt16LittleEndian(bytes.AsSpan(offset, 2), value);
            return 2;
        }

        public static short ReadInt16(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt16LittleEndian(bytes.AsSpan(offset, 2));
        }

        public static int WriteUInt16(ref byte[] bytes, int offset, ushort value)
        {
            EnsureCapacity(ref bytes, offset, 2);
            BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(offset, 2), value);
            return 2;
        }

        public static ushort ReadUInt16(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(bytes.AsSpan(offset, 2));
        }

        public static int WriteChar(ref byte[] bytes, int offset, char value)
        {
            return WriteUInt16(ref bytes, offset, value);
        }

        public static char ReadChar(ref byte[] bytes, int offset)
        {
            return (char)ReadUInt16(ref bytes, offset);
        }

        public static int WriteInt32(ref byte[] bytes, int offset, int value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(offset, 4), value);
            return 4;
        }

        public static int ReadInt32(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(offset, 4));
        }

        public static int WriteUInt32(ref byte[] bytes, int offset, uint value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteUInt32LittleEndian(bytes.AsSpan(offset, 4), value);
            return 4;
        }

        public static uint ReadUInt32(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(offset, 4));
        }

        public static int WriteInt64(ref byte[] bytes, int offset, long value)
        {
            EnsureCapacity(ref bytes, offset, 8);
            BinaryPrimitives.WriteInt64LittleEndian(bytes.AsSpan(offset, 8), value);
            return 8;
        }

        public static long ReadInt64(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadInt64LittleEndian(bytes.AsSpan(offset, 8));
        }

        public static int WriteUInt64(ref byte[] bytes, int offset, ulong value)
        {
            EnsureCapacity(ref bytes, offset, 8);
            BinaryPrimitives.WriteUInt64LittleEndian(bytes.AsSpan(offset, 8), value);
            return 8;
        }

        public static ulong ReadUInt64(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadUInt64LittleEndian(bytes.AsSpan(offset, 8));
        }

        public static int WriteSingle(ref byte[] bytes, int offset, float value)
        {
            EnsureCapacity(ref bytes, offset, 4);
            BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(offset, 4), value);
            return 4;
        }

        public static float ReadSingle(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(offset, 4));
        }

        public static int WriteDouble(ref byte[] bytes, int offset, double value)
        {
            EnsureCapacity(ref bytes, offset, 8);
            BinaryPrimitives.WriteDoubleLittleEndian(bytes.AsSpan(offset, 8), value);
            return 8;
        }

        public static double ReadDouble(ref byte[] bytes, int offset)
        {
            return BinaryPrimitives.ReadDoubleLittleEndian(bytes.AsSpan(offset, 8));
        }

        // Writes the UTF-8 bytes of value with no length prefix; returns the byte count.
        public static int WriteStringUtf8(ref byte[] bytes, int offset, string value)
        {
            int count = Utf8.GetByteCount(value);
            EnsureCapacity(ref bytes, offset, count);
            return Utf8.GetBytes(value, 0, value.Length, bytes, offset);
        }

        public static string ReadStringUtf8(ref byte[] bytes, int offset, int count)
        {
            return Utf8.GetString(bytes, offset, count);
        }

        // Copies count bytes from src into bytes at offset, growing bytes as needed.
        public static int WriteBytes(ref byte[] bytes, int offset, byte[] src, int srcOffset, int count)
        {
            EnsureCapacity(ref bytes, offset, count);
            Buffer.BlockCopy(src, srcOffset, bytes, offset, count);
            return count;
        }
    }
}
