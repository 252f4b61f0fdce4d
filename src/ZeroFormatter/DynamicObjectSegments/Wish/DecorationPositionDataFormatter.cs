/*
 * Converts DecorationPositionData to and from ZeroFormatter's object layout: a header holding the
 * size, the last index and six member offsets, followed by the members. Serialize takes one of
 * three paths. An instance that is already a segment writes itself, null becomes a -1 marker, and
 * any other instance is written member by member from its properties. Deserialize builds no plain
 * object but wraps the byte range in DecorationPositionDataObjectSegment. That segment reads its
 * five fixed-size members through the helper on each access and caches meta. On Serialize it
 * copies its bytes back unchanged unless its tracker is dirty or extra fixed bytes exist.
 */
using System;
using ZeroFormatter.Internal;
using ZeroFormatter.Formatters;
using ZeroFormatter.Segments;
using Wish;


namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    public class DecorationPositionDataFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.DecorationPositionData>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        /// <summary>
        /// null marks the encoding as variable-length, since meta has no fixed size.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.DecorationPositionData value)
        {
            // An object that came from Deserialize is already a segment and can often copy its
            // source bytes as they are, so it serializes itself.
            var zeroFormatterSegment = value as IZeroFormatterSegment;
            if (zeroFormatterSegment != null)
            {
                return zeroFormatterSegment.Serialize(ref bytes, offset);
            }
            else if (value == null)
            {
                // -1 in the size slot stands for null; Deserialize reads it back and reports 4
                // bytes consumed.
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var writeTo = offset;
                // 32-byte header: 4 for the size, 4 for the last index and 6 offsets of 4 bytes
                // each (8 + 6 × 4 = 32); members follow it.
                offset += 32;
                // Members go in index order 0 to 5 so that each header slot matches the index the
                // segment class reads from.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, ushort>(ref bytes, writeTo, offset, 0, value.x);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, ushort>(ref bytes, writeTo, offset, 1, value.y);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, sbyte>(ref bytes, writeTo, offset, 2, value.z);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, writeTo, offset, 3, value.id);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, short>(ref bytes, writeTo, offset, 4, value.sceneID);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, byte[]>(ref bytes, writeTo, offset, 5, value.meta);
                // Writes the total size and last index 5 at writeTo and returns the whole length.
                return ObjectSegmentHelper.WriteSize(ref bytes, writeTo, offset, 5);
            }
        }

        public override global::Wish.DecorationPositionData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The first int is the object's total byte size, header included, or -1 for null.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            // The segment refers to the caller's array over offset to offset + byteSize without
            // copying, so that buffer must stay untouched while the returned object is in use.
            return new DecorationPositionDataObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// Overrides every property to read from the stored bytes instead of fields; x, y, z, id and
    /// sceneID are fixed-size and meta is cached.
    /// </summary>
    public class DecorationPositionDataObjectSegment<TTypeResolver> : global::Wish.DecorationPositionData, IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// meta is the only variable-length member, so it is the only one with a cache segment.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, byte[]> _meta;
        public override ushort x
        {
            get
            {
                // Fixed properties find their bytes by member index (x 0, y 1, z 2, id 3, sceneID
                // 4); an index changed here without matching __elementSizes and Serialize would
                // read the wrong bytes.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, ushort>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, ushort>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override ushort y
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, ushort>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, ushort>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override sbyte z
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, sbyte>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, sbyte>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override int id
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override short sceneID
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, short>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, short>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override byte[] meta
        {
            get
            {
                return _meta.Value;
            }
            set
            {
                _meta.Value = value;
            }

        }

        /// <summary>
        /// Widths by index: ushort 2, ushort 2, sbyte 1, int 4, short 2, and 0 for the
        /// variable-length meta.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 2, 2, 1, 4, 2, 0 };
        public DecorationPositionDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            byte[] bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The second header int is the last member index present in the stored data.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // 5 is the last member index this type knows; it is weighed against the stored last
            // index.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 5, __elementSizes);
            // meta is index 5; the fixed members need no segment.
            _meta = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, byte[]>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 5, __binaryLastIndex, __tracker));
        }
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }
        public System.ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Rewrite when a change was recorded or when fixed members are held outside the
            // original bytes; otherwise a straight copy is still valid.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var writeTo = offset;
                // Same 32-byte header the formatter writes, so both paths produce one layout.
                offset += 32;
                // Fixed members are written through the helper from wherever their bytes are held,
                // since they have no cache segment.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, ushort>(ref targetBytes, writeTo, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, ushort>(ref targetBytes, writeTo, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, sbyte>(ref targetBytes, writeTo, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 3, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, short>(ref targetBytes, writeTo, offset, 4, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, byte[]>(ref targetBytes, writeTo, offset, 5, ref _meta);
                // Last index 5 must match the final member written above.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, writeTo, offset, 5);
            }
            else
            {
                // Unchanged object: its original bytes, header included, are copied to targetBytes
                // and their length is returned.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }


}
