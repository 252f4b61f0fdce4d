/*
 * Presents one serialized world record as a WorldData without decoding it all at once. Fixed-size
 * fields are read and written at their index through ObjectSegmentHelper. The five dictionaries
 * are wrapped in CacheSegments built over their byte slices, and the animal and pet lists are
 * deserialized once in the constructor. Every field shares one child DirtyTracker. Serialize
 * copies the original slice whole when the tracker is clean and __extraFixedBytes is null;
 * otherwise it rebuilds the record field by field, in index order, behind a 60-byte header.
 */
using System;
using System.Collections.Generic;
using ZeroFormatter;
using ZeroFormatter.Internal;
using ZeroFormatter.Formatters;
using ZeroFormatter.Segments;
using Wish;

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Lazy view over one serialized world record, read by WorldDataFormatter; like the character
    /// segment, an untouched record is copied back byte for byte. Index 3 is unused.
    /// </summary>
    public class WorldDataObjectSegment<TTypeResolver> : global::Wish.WorldData, IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The record's own slice of the buffer; the total size sits at Offset and the stored last
        /// index at Offset + 4, which the constructor reads.
        /// </summary>
        readonly System.ArraySegment<byte> __originalBytes;
        /// <summary>
        /// Child of the tracker handed to the constructor; every field of this record reports
        /// changes to it, and both Serialize and CanDirectCopy read it.
        /// </summary>
        readonly DirtyTracker __tracker;
        /// <summary>
        /// Highest field index present in the stored bytes; a field with a larger index has no slot
        /// in __originalBytes.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Room for fixed-size fields whose index is above __binaryLastIndex, sized from
        /// __elementSizes; whenever it exists, Serialize rebuilds the record so that those fields
        /// get written.
        /// </summary>
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// Each dictionary field is held in a CacheSegment over its byte slice, so its value is
        /// decoded on first read rather than in the constructor.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>> _tileInfo;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort, sbyte>, global::Wish.DecorationPositionData>>> _decorations;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>> _farmingInfo;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>> _progress;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, global::Wish.SerializedVector2>> _housePortalSpots;
        /// <summary>
        /// Plain references filled in the constructor; only assigning a new list through the
        /// property marks the tracker in this class.
        /// </summary>
        System.Collections.Generic.IList<global::Wish.AnimalPositionData> _animals;
        System.Collections.Generic.IList<global::Wish.PetPositionData> _pets;

        /// <summary>
        /// Index 0, a 12-byte DateTime slot per __elementSizes; day and coins follow at 1 and 2
        /// with 4 bytes each, all passing __binaryLastIndex and __extraFixedBytes so an index the
        /// stored record lacks can still be served.
        /// </summary>
        public override System.DateTime time
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.DateTime>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.DateTime>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override int day
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override int coins
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>> tileInfo
        {
            get
            {
                return _tileInfo.Value;
            }
            set
            {
                _tileInfo.Value = value;
            }
        }

        public override System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort, sbyte>, global::Wish.DecorationPositionData>> decorations
        {
            get
            {
                return _decorations.Value;
            }
            set
            {
                _decorations.Value = value;
            }
        }

        public override System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>> farmingInfo
        {
            get
            {
                return _farmingInfo.Value;
            }
            set
            {
                _farmingInfo.Value = value;
            }
        }

        public override System.Collections.Generic.Dictionary<int, byte[]> progress
        {
            get
            {
                return _progress.Value;
            }
            set
            {
                _progress.Value = value;
            }
        }

        public override System.Collections.Generic.Dictionary<int, global::Wish.SerializedVector2> housePortalSpots
        {
            get
            {
                return _housePortalSpots.Value;
            }
            set
            {
                _housePortalSpots.Value = value;
            }
        }

        public override System.Collections.Generic.IList<global::Wish.AnimalPositionData> animals
        {
            get
            {
                return _animals;
            }
            set
            {
                // Marked before storing, so the next Serialize rebuilds the record instead of
                // copying old bytes that still hold the previous list.
                __tracker.Dirty();
                _animals = value;
            }
        }

        public override System.Collections.Generic.IList<global::Wish.PetPositionData> pets
        {
            get
            {
                return _pets;
            }
            set
            {
                __tracker.Dirty();
                _pets = value;
            }
        }

        /// <summary>
        /// Indices 11 and 12 come after the two lists; for a record whose stored last index is
        /// below 11, these values live in __extraFixedBytes.
        /// </summary>
        public override int orbs
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 11, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 11, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override int tickets
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 12, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 12, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        /// <summary>
        /// Byte size of each fixed-length field by index: 12 for the DateTime at 0, 4 for each int
        /// at 1, 2, 11 and 12, and 0 for index 3 and the variable-length fields 4 to 10.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 12, 4, 4, 0, 0, 0, 0, 0, 0, 0, 0, 4, 4 };

        /// <summary>
        /// Reads only the header and sets up the wrappers; the fixed-size getters read
        /// __originalBytes on every call, so later changes to that array show through them.
        /// </summary>
        public WorldDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            byte[] bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // The child tracker also marks the caller's tracker when this record changes, so an
            // enclosing object stops copying its own bytes directly.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // Int at Offset + 4, just after the 4-byte total size at the start of the header.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Passes 12 as the highest index this type knows; for a stored last index of 10, for
            // example, it sets aside room for indices 11 and 12, 4 + 4 = 8 bytes per
            // __elementSizes.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 12, __elementSizes);
            // Each CacheSegment wraps the slice GetSegment finds for its index; nothing in the
            // dictionary is decoded at this point.
            _tileInfo = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 4, __binaryLastIndex, __tracker));
            _decorations = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort, sbyte>, global::Wish.DecorationPositionData>>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 5, __binaryLastIndex, __tracker));
            _farmingInfo = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 6, __binaryLastIndex, __tracker));
            _progress = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 7, __binaryLastIndex, __tracker));
            _housePortalSpots = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, global::Wish.SerializedVector2>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 8, __binaryLastIndex, __tracker));
            // Unlike the dictionaries, the lists at indices 9 and 10 are decoded right away.
            _animals = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.AnimalPositionData>>(originalBytes, 9, __binaryLastIndex, __tracker);
            _pets = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.PetPositionData>>(originalBytes, 10, __binaryLastIndex, __tracker);
        }

        /// <summary>
        /// True while the tracker is clean; a caller can then take the slice from
        /// GetBufferReference and copy it as is.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public System.ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        /// <summary>
        /// Writes the record at offset in targetBytes, which the helpers may replace through ref,
        /// and returns the number of bytes written.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A rebuild is needed when any field changed, or when the stored record lacks fixed
            // fields up to index 12, since a raw copy would leave them out.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                // writeTo keeps the record's start, so each helper can store its field's offset in
                // the header while offset moves past the data.
                var writeTo = offset;
                // The header: size, last index and 13 offsets (indices 0 to 12): 8 + 13 x 4 = 60.
                offset += 60;
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.DateTime>(ref targetBytes, writeTo, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Index 3 is skipped; the dictionaries are written through their CacheSegments,
                // passed by ref.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(ref targetBytes, writeTo, offset, 4, ref _tileInfo);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort, sbyte>, global::Wish.DecorationPositionData>>>(ref targetBytes, writeTo, offset, 5, ref _decorations);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(ref targetBytes, writeTo, offset, 6, ref _farmingInfo);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>>(ref targetBytes, writeTo, offset, 7, ref _progress);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, global::Wish.SerializedVector2>>(ref targetBytes, writeTo, offset, 8, ref _housePortalSpots);
                // The lists are encoded again from the current list objects, whether or not they
                // changed.
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.AnimalPositionData>>(ref targetBytes, writeTo, offset, 9, _animals);
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.PetPositionData>>(ref targetBytes, writeTo, offset, 10, _pets);
                // The two fixed ints after the lists come last, keeping the field data in index
                // order.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 11, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 12, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Fills in the total size and 12 as the last index in the header at writeTo, then
                // returns the size, offset minus writeTo.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, writeTo, offset, 12);
            }
            else
            {
                // Clean record with every fixed field present: the original bytes, header
                // included, are copied to offset unchanged.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
