/*
 * Serializes the Direction enum for ZeroFormatter and supplies an equality comparer for it. A
 * plain Direction is written as its int in a fixed four-byte slot. A Direction? first writes a
 * flag telling whether a value is present and then the int, five bytes in every case. Deserialize
 * mirrors that layout, reporting the fixed size in byteSize so the caller knows where the next
 * field starts.
 */
#pragma warning disable 108

namespace ZeroFormatter.DynamicObjectSegments
{
    public class DirectionFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Direction>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Direction value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Direction Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The int read at offset is cast straight to Direction, with no check that the enum
            // defines that number.
            return (global::Direction)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    public class NullableDirectionFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Direction?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Direction? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // A constant 5 for both branches: at offset 3 the flag sits at 3, the int at 4 to 7,
            // and the next field at 8.
            return 5;
        }

        public override global::Direction? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::Direction)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class DirectionEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Direction>
    {
        public bool Equals(global::Direction x, global::Direction y)
        {
            return x == y;
        }

        public int GetHashCode(global::Direction x)
        {
            // Uses the int value as the hash, consistent with the == in Equals.
            return (int)x;
        }
    }
}
