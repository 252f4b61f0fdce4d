// Stand-in for ZeroFormatter's ObjectSegmentHelper (library absent): reads and writes the members of the object layout for the generated segments and formatters.
using System;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Segments
{
    // Object layout: [int32 total size][int32 last index][int32 slot per index 0..last][values in index order].
    // A slot holds the value's offset from the object's first byte; 0 means absent.
    public static class ObjectSegmentHelper
    {
        static int SlotPosition(int startOffset, int index)
        {
            return startOffset + 8 + 4 * index;
        }

        // The slot of index in a stored object, or 0 when the object stops before that index.
        static int ReadSlot(ArraySegment<byte> original, int index, int binaryLastIndex)
        {
            if (original.Array == null || index > binaryLastIndex)
            {
                return 0;
            }
            var bytes = original.Array;
            return BinaryUtil.ReadInt32(ref bytes, SlotPosition(original.Offset, index));
        }

        // Offset inside extraFixedBytes of the value for index (an index past the stored last index).
        static int ExtraOffset(byte[] extraFixedBytes, int index, int binaryLastIndex)
        {
            return BinaryUtil.ReadInt32(ref extraFixedBytes, 4 * (index - binaryLastIndex - 1));
        }

        // Writes the slot for index, then value with its formatter at offset; returns the value's byte count.
        public static int SerializeFromFormatter<TTypeResolver, T>(ref byte[] bytes, int startOffset, int offset, int index, T value)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref bytes, SlotPosition(startOffset, index), offset - startOffset);
            return Formatter<TTypeResolver, T>.Default.Serialize(ref bytes, offset, value);
        }

        // Fills the header's size and last index; returns the object's total byte count.
        public static int WriteSize(ref byte[] bytes, int startOffset, int lastOffset, int lastIndex)
        {
            int size = lastOffset - startOffset;
            BinaryUtil.EnsureCapacity(ref bytes, startOffset, Math.Max(size, 8));
            BinaryUtil.WriteInt32(ref bytes, startOffset, size);
            BinaryUtil.WriteInt32(ref bytes, startOffset + 4, lastIndex);
            return size;
        }

        // Reads a fixed-size member in place; a member past the stored last index reads from extraFixedBytes
        // (zero until set), and a stored slot of 0 reads as default(T).
        public static T GetFixedProperty<TTypeResolver, T>(ArraySegment<byte> bytes, int index, int binaryLastIndex, byte[] extraFixedBytes, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            var formatter = Formatter<TTypeResolver, T>.Default;
            if (index <= binaryLastIndex)
            {
                int slot = ReadSlot(bytes, index, binaryLastIndex);
                if (slot == 0)
                {
                    return default(T);
                }
                var array = bytes.Array;
                return formatter.Deserialize(ref array, bytes.Offset + slot, tracker, out int size);
            }
            if (extraFixedBytes == null)
            {
                return default(T);
            }
            return formatter.Deserialize(ref extraFixedBytes, ExtraOffset(extraFixedBytes, index, binaryLastIndex), tracker, out int extraSize);
        }

        // Writes a fixed-size member in place (into the array the object was read from, or into extraFixedBytes)
        // and marks the tracker dirty.
        public static void SetFixedProperty<TTypeResolver, T>(ArraySegment<byte> bytes, int index, int binaryLastIndex, byte[] extraFixedBytes, T value, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            var formatter = Formatter<TTypeResolver, T>.Default;
            if (index <= binaryLastIndex)
            {
                int slot = ReadSlot(bytes, index, binaryLastIndex);
                if (slot != 0)
                {
                    var array = bytes.Array;
                    formatter.Serialize(ref array, bytes.Offset + slot, value);
                }
            }
            else if (extraFixedBytes != null)
            {
                var extra = extraFixedBytes;
                formatter.Serialize(ref extra, ExtraOffset(extraFixedBytes, index, binaryLastIndex), value);
            }
            if (tracker != null)
            {
                tracker.Dirty();
            }
        }

        // Backing bytes for the fixed-size members a stored record (last index binaryLastIndex) lacks against the
        // schema (last index schemaLastIndex): [int32 offset per missing index][zeroed values]. Null when nothing is
        // missing.
        public static byte[] CreateExtraFixedBytes(int binaryLastIndex, int schemaLastIndex, int[] elementSizes)
        {
            if (binaryLastIndex >= schemaLastIndex)
            {
                return null;
            }
            int missing = schemaLastIndex - binaryLastIndex;
            int headerLength = 4 * missing;
            int total = headerLength;
            for (int index = binaryLastIndex + 1; index <= schemaLastIndex; index++)
            {
                total += elementSizes[index];
            }
            var extra = new byte[total];
            int position = headerLength;
            for (int index = binaryLastIndex + 1; index <= schemaLastIndex; index++)
            {
                BinaryUtil.WriteInt32(ref extra, 4 * (index - binaryLastIndex - 1), position);
                position += elementSizes[index];
            }
            return extra;
        }

        // The stored bytes of a member, from its slot to the end of the object; default when absent.
        public static ArraySegment<byte> GetSegment(ArraySegment<byte> originalBytes, int index, int binaryLastIndex, DirtyTracker tracker)
        {
            int slot = ReadSlot(originalBytes, index, binaryLastIndex);
            if (slot == 0)
            {
                return default(ArraySegment<byte>);
            }
            return new ArraySegment<byte>(originalBytes.Array, originalBytes.Offset + slot, originalBytes.Count - slot);
        }

        // Decodes a member now; default(T) when absent. A value that cannot report its own changes marks the
        // tracker dirty, since the owner hands it out to be changed in place.
        public static T DeserializeSegment<TTypeResolver, T>(ArraySegment<byte> originalBytes, int index, int binaryLastIndex, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            var segment = GetSegment(originalBytes, index, binaryLastIndex, tracker);
            if (segment.Array == null)
            {
                return default(T);
            }
            var formatter = Formatter<TTypeResolver, T>.Default;
            var array = segment.Array;
            T value = formatter.Deserialize(ref array, segment.Offset, tracker, out int size);
            if (tracker != null && FormatterTraits.ReturnsUntrackedValues(formatter))
            {
                tracker.Dirty();
            }
            return value;
        }

        // Writes the slot, then copies the fixed-size member's bytes from the stored object or extraFixedBytes.
        public static int SerializeFixedLength<TTypeResolver, T>(ref byte[] targetBytes, int startOffset, int offset, int index, int binaryLastIndex, ArraySegment<byte> originalBytes, byte[] extraFixedBytes, DirtyTracker tracker)
            where TTypeResolver : ITypeResolver, new()
        {
            var formatter = Formatter<TTypeResolver, T>.Default;
            int? fixedLength = formatter.GetLength();
            if (!fixedLength.HasValue)
            {
                throw new InvalidOperationException("ZeroFormatter: " + typeof(T).FullName + " is not fixed-length.");
            }
            int length = fixedLength.Value;
            BinaryUtil.WriteInt32(ref targetBytes, SlotPosition(startOffset, index), offset - startOffset);
            BinaryUtil.EnsureCapacity(ref targetBytes, offset, length);
            if (index <= binaryLastIndex)
            {
                int slot = ReadSlot(originalBytes, index, binaryLastIndex);
                if (slot == 0)
                {
                    Array.Clear(targetBytes, offset, length);
                }
                else
                {
                    Buffer.BlockCopy(originalBytes.Array, originalBytes.Offset + slot, targetBytes, offset, length);
                }
            }
            else if (extraFixedBytes != null)
            {
                Buffer.BlockCopy(extraFixedBytes, ExtraOffset(extraFixedBytes, index, binaryLastIndex), targetBytes, offset, length);
            }
            else
            {
                Array.Clear(targetBytes, offset, length);
            }
            return length;
        }

        // Writes the slot, then the cached member (copied when untouched, else encoded).
        public static int SerializeCacheSegment<TTypeResolver, T>(ref byte[] targetBytes, int startOffset, int offset, int index, ref CacheSegment<TTypeResolver, T> segment)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref targetBytes, SlotPosition(startOffset, index), offset - startOffset);
            return segment.Serialize(ref targetBytes, offset);
        }

        // Writes the slot, then the eagerly held member with its formatter.
        public static int SerializeSegment<TTypeResolver, T>(ref byte[] targetBytes, int startOffset, int offset, int index, T segment)
            where TTypeResolver : ITypeResolver, new()
        {
            BinaryUtil.WriteInt32(ref targetBytes, SlotPosition(startOffset, index), offset - startOffset);
            return Formatter<TTypeResolver, T>.Default.Serialize(ref targetBytes, offset, segment);
        }

        // Copies a whole stored object (its size is its first int32); returns the bytes copied.
        public static int DirectCopyAll(ArraySegment<byte> originalBytes, ref byte[] targetBytes, int targetOffset)
        {
            var source = originalBytes.Array;
            int size = BinaryUtil.ReadInt32(ref source, originalBytes.Offset);
            return BinaryUtil.WriteBytes(ref targetBytes, targetOffset, source, originalBytes.Offset, size);
        }
    }
}
