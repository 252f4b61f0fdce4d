/*
 * Provides ZeroFormatter formatters and lazily decoded object segments for several save-data
 * types. Each formatter's Serialize does one of three things: it lets a value that is already a
 * segment serialize itself, it writes a -1 size for null, or it reserves a header and writes the
 * members by index. Deserialize reads the leading size and wraps that many bytes in an object
 * segment without decoding them. Each segment subclasses its data type and reads fixed-size
 * members straight from the original bytes. It holds reference members in caches or in lists read
 * up front, and it works from a child dirty tracker. When re-serialized, a segment copies its
 * original bytes verbatim unless it is dirty or has extra fixed bytes, in which case it rebuilds
 * the layout.
 */
using System;
using System.Collections.Generic;
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;
using ZeroFormatter.Segments;

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes CropSaveData with members at indexes 0, 2, 3 and 4, so the last index is 4. Index 1
    /// carries no member.
    /// </summary>
    public class CropSaveDataFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.CropSaveData>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Null marks the encoding as variable-length, so callers must rely on the byte count
        /// Serialize returns rather than a fixed size.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.CropSaveData value)
        {
            // A value that came from Deserialize is already a segment and serializes itself, which
            // keeps the direct-copy path open for unchanged data.
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    // A size of -1 is the null marker. Deserialize tests for exactly this value
                    // and reports 4 consumed bytes.
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // Reserves the header first: 4 bytes for the total size, 4 for the last index,
                    // and one 4-byte slot for each index 0 through 4, so 8 + 4 × 5 = 28. Members
                    // follow it, and offset advances by what each call reports.
                    offset += 28;

                    // The third argument is the member's index. startOffset ties the member to
                    // this object's header, so that index must match the one the segment's getter
                    // and setter use.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, startOffset, offset, 0, value.dayPlanted);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, startOffset, offset, 2, value.stage);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.FertilizerType>(ref bytes, startOffset, offset, 3, value.fertilizerType);
                    // With 4-byte int and enum values and a 1-byte bool, as __elementSizes lists,
                    // the body after the header is 4 + 4 + 4 + 1 = 13 bytes, for 41 in total.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Boolean>(ref bytes, startOffset, offset, 4, value.watered);



                    // This comes last because the total size is only known once every member is
                    // written. The 4 is the last index that the segment constructor later reads
                    // from header offset 4.
                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 4);
                }
            }
        }

        public override global::Wish.CropSaveData Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The first 4 bytes hold the object's total size including its header, which is why
            // the slice below starts at offset itself.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                // The null marker consumes only its own 4 bytes, so byteSize is changed from -1 to
                // 4 for the caller's offset arithmetic.
                byteSize = 4;
                return null;
            }
            else
            {
                // No member is decoded here. The segment keeps a view of byteSize bytes of the
                // caller's array, not a copy, and reads members on demand.
                return new CropSaveDataObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }

    /// <summary>
    /// Lazy view of a serialized CropSaveData. All four members are fixed-size, so no member values
    /// are held in fields; each property goes through ObjectSegmentHelper against the original
    /// bytes.
    /// </summary>
    public class CropSaveDataObjectSegment<TTypeResolver> : global::Wish.CropSaveData, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// The whole serialized object, header included, exactly as Deserialize sliced it. It is
        /// also the source of a direct copy.
        /// </summary>
        private readonly ArraySegment<byte> __originalBytes;
        /// <summary>
        /// A child of the tracker passed at construction. Its dirty flag decides between a direct
        /// copy and a rebuild.
        /// </summary>
        private readonly DirtyTracker __tracker;
        /// <summary>
        /// The last index stored in the binary. It is passed next to the declared last index of 4
        /// so the two can be compared.
        /// </summary>
        private readonly int __binaryLastIndex;
        /// <summary>
        /// Produced by CreateExtraFixedBytes. A non-null value always sends Serialize down the
        /// rebuild path, even when nothing is dirty.
        /// </summary>
        private readonly byte[] __extraFixedBytes;

        /// <summary>
        /// The byte width of each index's value: 4 for the ints and the enum, 1 for the bool, and 0
        /// for index 1, which has no member.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 0, 4, 4, 1 };

        public override global::System.Int32 dayPlanted
        {
            get
            {
                // The getter, the setter and Serialize all pass index 0 with the same last index
                // and buffers, so they address the same stored value.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public override global::System.Int32 stage
        {
            get
            {
                // This uses index 2, not 1. Index 1 is the gap with element size 0, and the
                // getter, setter and both Serialize methods must all agree on 2.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public override global::Wish.FertilizerType fertilizerType
        {
            get
            {
                // The enum is read as a fixed-width value at index 3, and __elementSizes gives it
                // 4 bytes.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::Wish.FertilizerType>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::Wish.FertilizerType>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public override global::System.Boolean watered
        {
            get
            {
                // Index 4 is the last index and holds the 1-byte bool.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Boolean>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Boolean>(__originalBytes, 4, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }



        public CropSaveDataObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // The parameter is reassigned to the child, so any later use of dirtyTracker in this
            // constructor means the same tracker as __tracker.
            dirtyTracker = dirtyTracker.CreateChild();
            __tracker = dirtyTracker;

            // Offset + 4 skips the 4-byte total size to reach the stored last index. Offset is
            // added because the slice may start partway into the array.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Here 4 is the declared last index. The result is either null or extra bytes, and
            // Serialize checks for that.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 4, __elementSizes);




        }

        /// <summary>
        /// Returns true until something marks the tracker dirty. A caller can then use
        /// GetBufferReference's bytes unchanged.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        /// <summary>
        /// Returns the original slice itself. Because an ArraySegment is only a view, writing
        /// through it changes this segment's source bytes.
        /// </summary>
        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        /// <summary>
        /// Runs in place of the formatter's member-by-member path whenever a CropSaveData being
        /// serialized is this segment.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Rebuilds when the tracker is dirty or extra fixed bytes exist. Otherwise the
            // original bytes are copied verbatim as the whole result.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // Uses the same 28-byte header as the formatter, so rebuilt output has the layout
                // of a fresh serialization.
                offset += 28;

                // SerializeFixedLength takes the same original bytes, extra bytes and last index
                // that the property getters use for index 0.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, startOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, startOffset, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::Wish.FertilizerType>(ref targetBytes, startOffset, offset, 3, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Boolean>(ref targetBytes, startOffset, offset, 4, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);



                // Fills in the size and last index once the body length is known, and the byte
                // count it gives is returned.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 4);
            }
            else
            {
                // An unchanged segment skips the per-member work, and the result is the number of
                // bytes copied.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// ItemAmount has an Item reference at index 0 and an int at index 1, so its last index is 1.
    /// </summary>
    public class ItemAmountFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemAmount>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemAmount value)
        {
            // A segment serializes itself, which keeps an unchanged ItemAmount on the direct-copy
            // path.
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    // Null becomes a -1 size with no header and no body.
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // The header for last index 1 is 8 + 4 × 2 = 16 bytes.
                    offset += 16;

                    // Item is written by whatever formatter TTypeResolver supplies for it, and its
                    // length is whatever that call reports.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.Item>(ref bytes, startOffset, offset, 0, value.item);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, startOffset, offset, 1, value.amount);



                    // Here 1 is the last index. The size is only known after the variable-length
                    // Item has been written.
                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
                }
            }
        }

        public override global::Wish.ItemAmount Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The leading int is either -1 for null or the total size, header included.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                // Only the marker itself was read, so 4 bytes are reported as consumed.
                byteSize = 4;
                return null;
            }
            else
            {
                // The ItemAmount segment receives the caller's tracker and builds its own child
                // from it.
                return new ItemAmountObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }

    /// <summary>
    /// Segment for ItemAmount. The int is read in place, while the Item sits in a CacheSegment
    /// built from its slice of the original bytes.
    /// </summary>
    public class ItemAmountObjectSegment<TTypeResolver> : global::Wish.ItemAmount, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly ArraySegment<byte> __originalBytes;
        private readonly DirtyTracker __tracker;
        private readonly int __binaryLastIndex;
        private readonly byte[] __extraFixedBytes;



        /// <summary>
        /// Index 0, the Item, has no fixed width and so gets 0. Index 1, the int, gets 4.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 0, 4 };

        /// <summary>
        /// Created once in the constructor. Both reading and writing item go through its Value.
        /// </summary>
        private CacheSegment<TTypeResolver, global::Wish.Item> _item;

        public override global::Wish.Item item
        {
            get
            {
                return _item.Value;
            }
            set
            {
                // This setter makes no Dirty call of its own. The CacheSegment was constructed
                // with __tracker.
                _item.Value = value;
            }
        }

        public override global::System.Int32 amount
        {
            get
            {
                // Index 1 must match the index used for amount in both Serialize methods.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public ItemAmountObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // Reassigning the parameter means dirtyTracker and __tracker name the same child from
            // here on.
            dirtyTracker = dirtyTracker.CreateChild();
            __tracker = dirtyTracker;

            // The stored last index sits right after the 4-byte size.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Here 1 is ItemAmount's declared last index, compared with the stored one.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);

            // GetSegment's result for index 0 of the original slice is wrapped once here, not on
            // each get.
            _item = new CacheSegment<TTypeResolver, global::Wish.Item>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));



        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Rebuilds if anything is dirty or extra fixed bytes exist; otherwise the original
            // bytes are copied.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // The 16-byte header matches the formatter's layout for last index 1.
                offset += 16;


                // _item is passed by ref, so the helper works on this field's storage rather than
                // a copy of it.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.Item>(ref targetBytes, startOffset, offset, 0, ref _item);
                // The int is taken from the same sources the amount getter reads.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, startOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);



                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
            }
            else
            {
                // The whole original slice, header included, is copied to targetBytes at offset.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// ItemCraftInfo holds a float at 0, an Item at 1, an int at 2 and a list of ItemAmount at 3.
    /// </summary>
    public class ItemCraftInfoFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemCraftInfo>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemCraftInfo value)
        {
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // The header for last index 3 is 8 + 4 × 4 = 24 bytes.
                    offset += 24;

                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Single>(ref bytes, startOffset, offset, 0, value.craftTime);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.Item>(ref bytes, startOffset, offset, 1, value.item);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, startOffset, offset, 2, value.amount);
                    // The list is written last as index 3, which is why WriteSize below receives
                    // 3.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(ref bytes, startOffset, offset, 3, value.input);



                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 3);
                }
            }
        }

        public override global::Wish.ItemCraftInfo Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The total size is read first, and -1 means null.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            else
            {
                // The ItemCraftInfo segment decodes its list in its constructor, so creating it
                // does more work than a segment with only fixed members.
                return new ItemCraftInfoObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }

    /// <summary>
    /// Segment for ItemCraftInfo that uses three member strategies: craftTime and amount are read
    /// in place, the Item sits in a CacheSegment, and the input list is read in the constructor.
    /// </summary>
    public class ItemCraftInfoObjectSegment<TTypeResolver> : global::Wish.ItemCraftInfo, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly ArraySegment<byte> __originalBytes;
        private readonly DirtyTracker __tracker;
        private readonly int __binaryLastIndex;
        private readonly byte[] __extraFixedBytes;




        /// <summary>
        /// The float at 0 and the int at 2 are 4 bytes wide. The Item at 1 and the list at 3 have
        /// no fixed width and get 0.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 0, 4, 0 };

        /// <summary>
        /// The cache over index 1's bytes, matching the index that item occupies in the formatter.
        /// </summary>
        private CacheSegment<TTypeResolver, global::Wish.Item> _item;
        /// <summary>
        /// Holds the list read in the constructor until the setter replaces it.
        /// </summary>
        private global::System.Collections.Generic.IList<global::Wish.ItemAmount> _input;
        public override global::System.Single craftTime
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::Wish.Item item
        {
            get
            {
                // The Item comes from the cache, unlike the list, which is returned straight from
                // a field.
                return _item.Value;
            }
            set
            {
                _item.Value = value;
            }
        }

        public override global::System.Int32 amount
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Int32>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public override global::System.Collections.Generic.IList<global::Wish.ItemAmount> input
        {
            get
            {
                // Returns the same list instance each time.
                return _input;
            }
            set
            {
                // Dirty is called before the assignment so that Serialize rebuilds instead of
                // copying bytes that still hold the old list.
                __tracker.Dirty();
                _input = value;
            }

        }

        public ItemCraftInfoObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // From here on, dirtyTracker names the child, so the list read below shares __tracker.
            dirtyTracker = dirtyTracker.CreateChild();
            __tracker = dirtyTracker;

            // The 4-byte total size comes first, so the stored last index is at Offset + 4.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Here 3 is ItemCraftInfo's declared last index.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 3, __elementSizes);

            // The Item is at index 1 and is wrapped in a cache.
            _item = new CacheSegment<TTypeResolver, global::Wish.Item>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
            // The list at index 3 is read now, unlike the Item. The tracker passed is the child,
            // the same one as __tracker.
            _input = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(originalBytes, 3, __binaryLastIndex, dirtyTracker);


        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A replaced list or a changed fixed value marks the tracker dirty, and that forces
            // this rebuild.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // The header for last index 3 is 24 bytes, the same as in the formatter.
                offset += 24;

                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Single>(ref targetBytes, startOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // The cache is passed by ref so the helper acts on this field itself.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.Item>(ref targetBytes, startOffset, offset, 1, ref _item);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Int32>(ref targetBytes, startOffset, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Writes whatever _input currently references, including a list assigned through
                // the setter.
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(ref targetBytes, startOffset, offset, 3, _input);



                // Here 3 matches the last member written above.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 3);
            }
            else
            {
                // Nothing has changed, so the original slice is copied whole.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// CraftingTableData holds a float at 0, a list of ItemCraftInfo at 1 and a list of ItemAmount
    /// at 2.
    /// </summary>
    public class CraftingTableDataFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.CraftingTableData>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.CraftingTableData value)
        {
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // The header for last index 2 is 8 + 4 × 3 = 20 bytes.
                    offset += 20;

                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Single>(ref bytes, startOffset, offset, 0, value.timeStart);
                    // Each ItemCraftInfo in this list is itself an object with its own header.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemCraftInfo>>(ref bytes, startOffset, offset, 1, value.items);
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(ref bytes, startOffset, offset, 2, value.completeItems);



                    // Here 2 is the last index, that of completeItems.
                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
                }
            }
        }

        public override global::Wish.CraftingTableData Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The size is read first, and -1 means null.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            else
            {
                // Wraps the byteSize bytes that start at offset, header included.
                return new CraftingTableDataObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }

    /// <summary>
    /// Segment for CraftingTableData. timeStart is read in place, and both lists are read in the
    /// constructor and kept in fields.
    /// </summary>
    public class CraftingTableDataObjectSegment<TTypeResolver> : global::Wish.CraftingTableData, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly ArraySegment<byte> __originalBytes;
        private readonly DirtyTracker __tracker;
        private readonly int __binaryLastIndex;
        private readonly byte[] __extraFixedBytes;



        /// <summary>
        /// Only timeStart has a fixed width. Both lists get 0.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 0, 0 };
        /// <summary>
        /// Read at index 1 in the constructor and replaced only through the setter.
        /// </summary>
        private global::System.Collections.Generic.IList<global::Wish.ItemCraftInfo> _items;
        /// <summary>
        /// Read at index 2 in the constructor and replaced only through the setter.
        /// </summary>
        private global::System.Collections.Generic.IList<global::Wish.ItemAmount> _completeItems;
        public override global::System.Single timeStart
        {
            get
            {
                // Index 0, matching the fixed float slot that Serialize writes.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }

            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }


        public override global::System.Collections.Generic.IList<global::Wish.ItemCraftInfo> items
        {
            get
            {
                return _items;
            }
            set
            {
                // The tracker is marked before the new list is stored, so the next Serialize
                // cannot take the direct-copy path.
                __tracker.Dirty();
                _items = value;
            }

        }

        public override global::System.Collections.Generic.IList<global::Wish.ItemAmount> completeItems
        {
            get
            {
                return _completeItems;
            }
            set
            {
                // The same rule as for items: replacing the list forces a rebuild.
                __tracker.Dirty();
                _completeItems = value;
            }

        }

        public CraftingTableDataObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // The parameter now names the child tracker, which the two lists below receive.
            dirtyTracker = dirtyTracker.CreateChild();
            __tracker = dirtyTracker;

            // The stored last index follows the 4-byte total size.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Here 2 is the declared last index for CraftingTableData.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 2, __elementSizes);

            // The list at index 1 is read up front with the child tracker.
            _items = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemCraftInfo>>(originalBytes, 1, __binaryLastIndex, dirtyTracker);
            // The list at index 2 is read the same way and shares the same tracker.
            _completeItems = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(originalBytes, 2, __binaryLastIndex, dirtyTracker);


        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A dirty tracker or extra fixed bytes mean the original slice is not reused as-is.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // Uses the same 20-byte header as the formatter.
                offset += 20;

                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::System.Single>(ref targetBytes, startOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Writes the current _items, whether it was read in the constructor or set later.
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemCraftInfo>>(ref targetBytes, startOffset, offset, 1, _items);
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, global::System.Collections.Generic.IList<global::Wish.ItemAmount>>(ref targetBytes, startOffset, offset, 2, _completeItems);



                // Here 2 matches the last member written.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
            }
            else
            {
                // An unchanged object is copied directly from its original bytes.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// ItemRecipeInput has a single member at index 0, a concrete List&lt;ItemAmount&gt;.
    /// </summary>
    public class ItemRecipeInputFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemRecipeInput>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemRecipeInput value)
        {
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // Last index 0 still needs one slot, so the header is 8 + 4 × 1 = 12 bytes.
                    offset += 12;

                    // The formatter is looked up for the concrete List type, not the IList type
                    // the other lists in this file use.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Collections.Generic.List<global::Wish.ItemAmount>>(ref bytes, startOffset, offset, 0, value.input);



                    // Here 0 is the last index, since this is the only member.
                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
                }
            }
        }

        public override global::Wish.ItemRecipeInput Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The size is read first, and -1 means null.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            else
            {
                // Wraps the serialized bytes. The list is only read when the cache is used.
                return new ItemRecipeInputObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }

    /// <summary>
    /// Segment for ItemRecipeInput. Unlike the IList members elsewhere, this List member sits in a
    /// CacheSegment rather than being read in the constructor.
    /// </summary>
    public class ItemRecipeInputObjectSegment<TTypeResolver> : global::Wish.ItemRecipeInput, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        private readonly ArraySegment<byte> __originalBytes;
        private readonly DirtyTracker __tracker;
        private readonly int __binaryLastIndex;
        private readonly byte[] __extraFixedBytes;

        /// <summary>
        /// One entry of 0, for the list member, which has no fixed width.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 0 };

        /// <summary>
        /// Created in the constructor over index 0's bytes.
        /// </summary>
        private CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::Wish.ItemAmount>> _input;

        public override global::System.Collections.Generic.List<global::Wish.ItemAmount> input
        {
            get
            {
                return _input.Value;
            }
            set
            {
                // As with the Item caches, this setter makes no Dirty call of its own.
                _input.Value = value;
            }
        }


        public ItemRecipeInputObjectSegment(DirtyTracker dirtyTracker, ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            dirtyTracker = dirtyTracker.CreateChild();
            __tracker = dirtyTracker;

            // The stored last index follows the 4-byte size.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Here 0 is ItemRecipeInput's declared last index.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 0, __elementSizes);

            // Builds the cache from index 0's slice of the original bytes, using the child
            // tracker.
            _input = new CacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::Wish.ItemAmount>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));   

        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A dirty tracker or extra fixed bytes force the rebuild below.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var startOffset = offset;
                // Uses the same 12-byte header as the formatter for last index 0.
                offset += 12;


                // The cache is passed by ref so the helper can act on this field directly.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::System.Collections.Generic.List<global::Wish.ItemAmount>>(ref targetBytes, startOffset, offset, 0, ref _input);



                return ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
            }
            else
            {
                // An unchanged object is copied whole from its original slice.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
    /// <summary>
    /// FenceData has a single int member, variation, at index 0.
    /// </summary>
    public class FenceDataFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.FenceData>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FenceData value)
        {
            // A segment serializes itself and can copy its original bytes when unchanged.
            var zfSegment = value as IZeroFormatterSegment;
            if (zfSegment != null)
            {
                return zfSegment.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    // Null is written as a 4-byte -1 size.
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }
                else
                {
                    var startOffset = offset;
                    // The header for last index 0 is 8 + 4 × 1 = 12 bytes.
                    offset += 12;

                    // The int adds 4 bytes, so a non-null FenceData takes 12 + 4 = 16 bytes.
                    offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::System.Int32>(ref bytes, startOffset, offset, 0, value.variation);



                    // Here 0 is the last index, since variation is the only member.
                    return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
                }
            }
        }

        public override global::Wish.FenceData Deserialize(ref byte[] bytes, int offset, DirtyTracker __tracker, out int byteSize)
        {
            // The size is read first, and -1 means null with 4 bytes consumed.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            else
            {
                // Wraps the object's bytes, header included, in a FenceDataObjectSegment that
                // receives the caller's tracker.
                return new FenceDataObjectSegment<TTypeResolver>(__tracker, new ArraySegment<byte>(bytes, offset, byteSize));
            }
        }
    }
}
