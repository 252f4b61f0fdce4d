/*
 * Lets ZeroFormatter write and read SaleType values and compare them. SaleTypeFormatter keeps the
 * enum's int value in four bytes. NullableSaleTypeFormatter puts a presence flag before that int,
 * taking five bytes for a value or a null alike. Each formatter reports its size as a constant in
 * GetLength and byteSize, and the comparer equates and hashes by the same int.
 */
#pragma warning disable 108

namespace ZeroFormatter.DynamicObjectSegments
{
    public class SaleTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::SaleType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::SaleType value)
        {
            // The enum is written as its int number, and WriteInt32's result is returned as the
            // count of bytes used.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::SaleType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::SaleType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    public class NullableSaleTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::SaleType?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::SaleType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                // For null, nothing follows the flag, but capacity is still secured through offset
                // + 5, so the slot stays five bytes wide.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::SaleType? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            // Reached only when the flag is set, and the int sits one byte past offset.
            return (global::SaleType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class SaleTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::SaleType>
    {
        public bool Equals(global::SaleType x, global::SaleType y)
        {
            return x == y;
        }

        public int GetHashCode(global::SaleType x)
        {
            return (int)x;
        }
    }
}
