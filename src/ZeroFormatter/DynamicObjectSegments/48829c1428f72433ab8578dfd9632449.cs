/*
 * Converts DialogueTreeType values to bytes and back for ZeroFormatter, and gives them an equality
 * comparer. The plain formatter stores the enum's int value in a fixed four-byte slot. The
 * nullable formatter puts a presence flag at offset and the int at offset + 1, using five bytes
 * either way. Both sizes come from constants in GetLength and byteSize, so a caller can step past
 * a value without inspecting it. The comparer works on the same int that the formatters write.
 */
#pragma warning disable 108

namespace ZeroFormatter.DynamicObjectSegments
{
    public class DialogueTreeTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::DialogueTreeType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::DialogueTreeType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::DialogueTreeType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // This is a constant 4 rather than a measured size, and it matches GetLength. Read at
            // offset 8, the value spans bytes 8 to 11 and the next field begins at 12.
            byteSize = 4;
            return (global::DialogueTreeType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    public class NullableDialogueTreeTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::DialogueTreeType?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::DialogueTreeType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                // No int follows a null flag, but the buffer is still grown to reach offset + 5,
                // so the slot is as wide as the 5 this method returns.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::DialogueTreeType? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::DialogueTreeType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class DialogueTreeTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::DialogueTreeType>
    {
        public bool Equals(global::DialogueTreeType x, global::DialogueTreeType y)
        {
            return x == y;
        }

        public int GetHashCode(global::DialogueTreeType x)
        {
            return (int)x;
        }
    }
}
