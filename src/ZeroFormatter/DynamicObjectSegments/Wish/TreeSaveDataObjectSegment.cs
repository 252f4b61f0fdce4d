/*
 * Gives ZeroFormatter serialization for several Wish types. UserSettingsFormatter deserializes
 * into a UserSettingsObjectSegment, a lazy view over the original bytes. TreeSaveDataObjectSegment
 * works the same way. Their property getters and setters read and write fields by index through
 * ObjectSegmentHelper, using the stored last index and an extra buffer for fields the stored data
 * lacks. Each segment has its own child DirtyTracker. While the tracker is clean and no field is
 * missing, Serialize copies the original span unchanged; otherwise it rebuilds the header and
 * every field in index order. Small structs are written as headerless fixed-size runs, Item is a
 * size-prefixed union keyed by ItemType, and FertilizerType is an int32 with a 5-byte nullable
 * form.
 */
using System;
using System.Collections.Generic;
using ZeroFormatter.Segments;
using ZeroFormatter.Internal;
using ZeroFormatter.Formatters;
using ZeroFormatter.Comparers;

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Overrides the three bool properties of TreeSaveData so each reads from or writes to a field
    /// slot, index 0 to 2, instead of a backing field.
    /// </summary>
    public class TreeSaveDataObjectSegment<TTypeResolver> : global::Wish.TreeSaveData, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Fixed byte width of each field by index, 1 per bool; these widths size the extra buffer
        /// for fields the stored data does not contain.
        /// </summary>
        private static readonly int[] __elementSizes = new int[] { 1, 1, 1 };

        /// <summary>
        /// The serialized object this segment views; its Offset points at the 4-byte size header,
        /// and the Array is shared with the caller, not copied.
        /// </summary>
        readonly ArraySegment<Byte> __originalBytes;
        readonly DirtyTracker __tracker;

        /// <summary>
        /// Highest field index present in the stored bytes, read from the second header int; fields
        /// above it live only in __extraFixedBytes.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Holds fixed fields missing from the stored data; Serialize treats a non-null buffer as a
        /// reason to rebuild rather than copy.
        /// </summary>
        readonly byte[] __extraFixedBytes;

        public override bool fallen
        {
            get
            {
                // Index 0: read from the original bytes when the stored data reaches this index,
                // otherwise from the extra buffer.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                // Writes index 0 into the backing bytes or the extra buffer and passes the tracker
                // so the change is recorded.
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override bool cobweb
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override bool mushroom
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, Boolean>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        /// <summary>
        /// Precondition: originalBytes starts at this object's size header and its Array holds the
        /// whole object, including the offset table.
        /// </summary>
        public TreeSaveDataObjectSegment(DirtyTracker dirtyTracker, ArraySegment<Byte> originalBytes)
        {
            var b = originalBytes.Array;
            __originalBytes = originalBytes;
            // Gets a child tracker so this segment's dirty state is kept apart while every helper
            // call below still receives it.
            __tracker = dirtyTracker = dirtyTracker.CreateChild();

            // The header is [int size][int lastIndex][offset table], so the last index sits 4
            // bytes past the start.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref b, originalBytes.Offset + 4);
            // 2 is the last index this type declares; it is compared with the stored last index,
            // so data stored up to index 2 needs no extra buffer.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 2, __elementSizes);
        }

        /// <summary>
        /// True only while the tracker is clean, meaning no setter has recorded a change.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        /// <summary>
        /// Returns the backing span itself; it refers to the same array as the original data.
        /// </summary>
        public ArraySegment<Byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref Byte[] targetBytes, int offset)
        {
            // Rebuilds when fields are missing or a value changed; otherwise the original bytes
            // are already a correct image of this object.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var baseOffset = offset;

                // Reserves the 20-byte header: size, last index and three 4-byte offset slots for
                // indices 0 to 2; fields follow it.
                offset += 4 + 4 + (3 * 4);
                // Each call writes one field at the running offset, records where it starts in the
                // offset slot for its index, and returns the bytes written, 1 for a bool.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, Boolean>(ref targetBytes, baseOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, Boolean>(ref targetBytes, baseOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, Boolean>(ref targetBytes, baseOffset, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Writes the total size, offset minus baseOffset (20 + 3 = 23 for three 1-byte
                // bools), and last index 2 into the header and returns that size.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, baseOffset, offset, 2);
            }
            else
            {
                // Clean path: copies the whole original span to targetBytes at offset and returns
                // its length.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }

    /// <summary>
    /// Writes UserSettings in the object layout and reads it back as a lazy
    /// UserSettingsObjectSegment rather than a filled-in object.
    /// </summary>
    public class UserSettingsFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.UserSettings>
          where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// No fixed length; the size is variable and is read from each object's header.
        /// </summary>
        public override int? GetLength() => null;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.UserSettings value)
        {
            // A value already backed by bytes serializes itself, which is a plain copy when it is
            // unchanged.
            var seg = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            if (seg != null)
            {
                return seg.Serialize(ref bytes, offset);
            }
            else
            {
                if (value == null)
                {
                    // Null is encoded as a size of -1 with no body, 4 bytes in all; Deserialize
                    // checks for the same marker.
                    BinaryUtil.WriteInt32(ref bytes, offset, -1);
                    return 4;
                }

                var startOffset = offset;
                // Reserves a 32-byte header: size, last index and six offset slots for indices 0
                // to 5.
                offset += 4 + 4 + (6 * 4);


                // Fields go in index order; each call writes the value with the resolver's
                // formatter for its type, stores its start in the slot for its index, and returns
                // its length.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Single>(ref bytes, startOffset, offset, 0, value.MasterAudioLevel);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Single>(ref bytes, startOffset, offset, 1, value.MusicAudioLevel);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Single>(ref bytes, startOffset, offset, 2, value.SoundEffectsAudioLevel);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Single>(ref bytes, startOffset, offset, 3, value.AmbientSoundAudioLevel);
                // Resolution is index 4; it is a struct written by its own formatter, not a 4-byte
                // fixed field.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.SerializedVector4Int>(ref bytes, startOffset, offset, 4, value.Resolution);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 5, value.Zoom);


                // Fills in the size and last index 5. With 4-byte floats and Zoom and a 16-byte
                // Resolution, the total is 32 + 16 + 16 + 4 = 68 bytes.
                return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 5);
            }
        }

        public override global::Wish.UserSettings Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The first header int is the object's total size; it becomes byteSize so the caller
            // can step past the whole object.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }

            // No field is decoded here; the segment reads each field on access from this span,
            // which shares the caller's array.
            return new UserSettingsObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// Same scheme as TreeSaveDataObjectSegment, with six fields: four floats, a cache-backed
    /// Resolution and an int Zoom.
    /// </summary>
    public class UserSettingsObjectSegment<TTypeResolver> : global::Wish.UserSettings, IZeroFormatterSegment
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Fixed widths by index; Resolution at index 4 has 0 because it is kept in a cache segment
        /// and has no fixed slot.
        /// </summary>
        private static readonly int[] __elementSizes = new int[] { 4, 4, 4, 4, 0, 4 };

        readonly ArraySegment<Byte> __originalBytes;
        readonly DirtyTracker __tracker;

        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;

        /// <summary>
        /// Wraps the bytes for index 4; reading or setting Resolution goes through it, and
        /// Serialize writes from it.
        /// </summary>
        CacheSegment<TTypeResolver, global::Wish.SerializedVector4Int> _Resolution;

        public override float MasterAudioLevel
        {
            get
            {
                // Index 0: read from the stored bytes, or from the extra buffer when the data
                // stops before this index; the other floats use indices 1 to 3 the same way.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override float MusicAudioLevel
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override float SoundEffectsAudioLevel
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 2, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override float AmbientSoundAudioLevel
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Single>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public override global::Wish.SerializedVector4Int Resolution
        {
            get
            {
                // Goes through _Resolution, which the constructor creates, so the property is
                // usable only after construction completes.
                return this._Resolution.Value;
            }
            set
            {
                this._Resolution.Value = value;
            }
        }

        public override int Zoom
        {
            get
            {
                // Zoom stays index 5 even though it follows the cache-backed field; the helpers
                // locate it by index, not by position in the class.
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public UserSettingsObjectSegment(DirtyTracker dirtyTracker, ArraySegment<Byte> originalBytes)
        {
            var b = originalBytes.Array;
            __originalBytes = originalBytes;
            // Child tracker shared by all fixed fields and by the Resolution cache segment created
            // below, so a change to any of them makes the segment dirty.
            __tracker = dirtyTracker = dirtyTracker.CreateChild();

            // The last index is the second header int, 4 bytes past the start.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref b, originalBytes.Offset + 4);
            // 5 is the declared last index; data stored with a lower last index gets an extra
            // buffer for the fixed fields it lacks.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 5, __elementSizes);

            // GetSegment slices out the bytes for index 4 using the offset table; this runs after
            // __tracker is set because the cache segment receives it.
            _Resolution = new CacheSegment<TTypeResolver, global::Wish.SerializedVector4Int>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 4, __binaryLastIndex, __tracker));
        }

        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public ArraySegment<Byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref Byte[] targetBytes, int offset)
        {
            // Rebuild when fields are missing or anything changed; otherwise direct copy.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var baseOffset = offset;

                // 32-byte header: size, last index and six offset slots.
                offset += 4 + 4 + (6 * 4);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, float>(ref targetBytes, baseOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, float>(ref targetBytes, baseOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, float>(ref targetBytes, baseOffset, offset, 2, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, float>(ref targetBytes, baseOffset, offset, 3, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Resolution is written from its cache segment, not the fixed-length path, but
                // still fills offset slot 4 and advances offset by its length.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.SerializedVector4Int>(ref targetBytes, baseOffset, offset, 4, ref _Resolution);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, baseOffset, offset, 5, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                // Writes the size and last index 5 into the header and returns the total size.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, baseOffset, offset, 5);
            }
            else
            {
                // Clean path: copies the original span unchanged and returns its length.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }

    /// <summary>
    /// Writes a SerializedVector3 as three floats back to back with no header or null marker.
    /// </summary>
    public class SerializedVector3Formatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.SerializedVector3>
          where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, System.Single> formatter0;
        readonly Formatter<TTypeResolver, System.Single> formatter1;
        readonly Formatter<TTypeResolver, System.Single> formatter2;

        /// <summary>
        /// True only if all three element formatters report true.
        /// </summary>
        public override bool NoUseDirtyTracker => this.formatter0.NoUseDirtyTracker && this.formatter1.NoUseDirtyTracker && this.formatter2.NoUseDirtyTracker;

        public SerializedVector3Formatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Single>.Default;
 
        }

        /// <summary>
        /// 3 floats at 4 bytes each = 12.
        /// </summary>
        public override int? GetLength() => 12;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SerializedVector3 value)
        {
            // Grows the buffer once for all 12 bytes before the element writes.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + 4 + 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.x);
            offset += this.formatter1.Serialize(ref bytes, offset, value.y);
            offset += this.formatter2.Serialize(ref bytes, offset, value.z);

            // Bytes actually written, 12 with 4-byte floats.
            return offset - startOffset;
        }

        /// <summary>
        /// Reads x, y, z in the order Serialize wrote them and adds each element's size to
        /// byteSize, so byteSize ends at 12.
        /// </summary>
        public override global::Wish.SerializedVector3 Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;

            var item0 = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item1 = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item2 = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;


            // Builds a new struct from the three values; nothing refers back to the buffer.
            return new global::Wish.SerializedVector3(item0, item1, item2);
        }
    }

    /// <summary>
    /// Writes a Stat as its statType followed by its float value, with no header.
    /// </summary>
    public class StatFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.Stat>
          where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, global::Wish.StatType> formatter0;
        readonly Formatter<TTypeResolver, System.Single> formatter1;

        public override bool NoUseDirtyTracker => this.formatter0.NoUseDirtyTracker && this.formatter1.NoUseDirtyTracker;

        public StatFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, global::Wish.StatType>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Single>.Default;
 
        }

        /// <summary>
        /// Counts statType as 4 bytes plus 4 for the float, 8 in all; this matches the capacity
        /// reserved in Serialize.
        /// </summary>
        public override int? GetLength() => 8;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.Stat value)
        {
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + 4);
            var startOffset = offset;
            // Order statType then value must match Deserialize below.
            offset += this.formatter0.Serialize(ref bytes, offset, value.statType);
            offset += this.formatter1.Serialize(ref bytes, offset, value.value);

            return offset - startOffset;
        }

        /// <summary>
        /// Reads statType then value at the advancing offset; byteSize sums both element sizes.
        /// </summary>
        public override global::Wish.Stat Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;

            var item0 = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item1 = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;


            return new global::Wish.Stat(item0, item1);
        }
    }

    /// <summary>
    /// Writes a SerializedVector2Int as two int32s, x then y, 8 bytes in all.
    /// </summary>
    public class SerializedVector2IntFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.SerializedVector2Int>
          where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, System.Int32> formatter0;
        readonly Formatter<TTypeResolver, System.Int32> formatter1;

        public override bool NoUseDirtyTracker => this.formatter0.NoUseDirtyTracker && this.formatter1.NoUseDirtyTracker;

        public SerializedVector2IntFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
 
        }

        public override int? GetLength() => 8;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SerializedVector2Int value)
        {
            // Grows the buffer once for both ints.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.x);
            offset += this.formatter1.Serialize(ref bytes, offset, value.y);

            return offset - startOffset;
        }

        /// <summary>
        /// Reads x then y; byteSize ends as the sum of both sizes, 8 with 4-byte ints.
        /// </summary>
        public override global::Wish.SerializedVector2Int Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;

            var item0 = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item1 = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;


            return new global::Wish.SerializedVector2Int(item0, item1);
        }
    }

    /// <summary>
    /// Writes a SerializedVector2 as two floats, x then y, 8 bytes in all.
    /// </summary>
    public class SerializedVector2Formatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.SerializedVector2>
          where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, System.Single> formatter0;
        readonly Formatter<TTypeResolver, System.Single> formatter1;

        public override bool NoUseDirtyTracker => this.formatter0.NoUseDirtyTracker && this.formatter1.NoUseDirtyTracker;

        public SerializedVector2Formatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Single>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Single>.Default;
 
        }

        public override int? GetLength() => 8;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SerializedVector2 value)
        {
            // Grows the buffer once for both floats.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.x);
            offset += this.formatter1.Serialize(ref bytes, offset, value.y);

            return offset - startOffset;
        }

        /// <summary>
        /// Reads x then y in write order; byteSize sums both sizes.
        /// </summary>
        public override global::Wish.SerializedVector2 Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;

            var item0 = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item1 = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;


            return new global::Wish.SerializedVector2(item0, item1);
        }
    }

    /// <summary>
    /// Writes a SerializedVector4Int as four int32s, x, y, z, w, with no header.
    /// </summary>
    public class SerializedVector4IntFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.SerializedVector4Int>
          where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, System.Int32> formatter0;
        readonly Formatter<TTypeResolver, System.Int32> formatter1;
        readonly Formatter<TTypeResolver, System.Int32> formatter2;
        readonly Formatter<TTypeResolver, System.Int32> formatter3;

        public override bool NoUseDirtyTracker => this.formatter0.NoUseDirtyTracker && this.formatter1.NoUseDirtyTracker && this.formatter2.NoUseDirtyTracker && this.formatter3.NoUseDirtyTracker;

        public SerializedVector4IntFormatter()
        {
            this.formatter0 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter1 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter2 = Formatter<TTypeResolver, System.Int32>.Default;
            this.formatter3 = Formatter<TTypeResolver, System.Int32>.Default;
 
        }

        /// <summary>
        /// 4 ints at 4 bytes each = 16.
        /// </summary>
        public override int? GetLength() => 16;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SerializedVector4Int value)
        {
            // Grows the buffer once for all 16 bytes.
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + 4 + 4 + 4);
            var startOffset = offset;
            offset += this.formatter0.Serialize(ref bytes, offset, value.x);
            offset += this.formatter1.Serialize(ref bytes, offset, value.y);
            offset += this.formatter2.Serialize(ref bytes, offset, value.z);
            offset += this.formatter3.Serialize(ref bytes, offset, value.w);

            return offset - startOffset;
        }

        /// <summary>
        /// Reads x, y, z, w in write order; byteSize ends as 16 with 4-byte ints.
        /// </summary>
        public override global::Wish.SerializedVector4Int Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 0;
            int size;

            var item0 = this.formatter0.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item1 = this.formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item2 = this.formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;
            var item3 = this.formatter3.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize += size;


            return new global::Wish.SerializedVector4Int(item0, item1, item2, item3);
        }
    }

    /// <summary>
    /// Encodes the Item union as [int total size][ItemType key][subtype body]; it picks the subtype
    /// formatter by runtime type when writing and by key when reading.
    /// </summary>
    public class ItemFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.Item>
        where TTypeResolver : ITypeResolver, new()
    {
        /// <summary>
        /// Compares the key read from the bytes against each entry in unionKeys.
        /// </summary>
        readonly IEqualityComparer<global::Wish.ItemType> comparer;
        readonly global::Wish.ItemType[] unionKeys;

        public ItemFormatter()
        {
            // UnionRule Setup
            this.comparer = ZeroFormatterEqualityComparer<global::Wish.ItemType>.Default;
            // unionKeys[i] is the key of the i-th listed subtype, taken from a fresh instance's
            // Type; the Deserialize chain uses the same indices, so both lists must stay aligned.
            this.unionKeys = new global::Wish.ItemType[8];
            this.unionKeys[0] = new global::Wish.NormalItem().Type;
            this.unionKeys[1] = new global::Wish.ArmorItem().Type;
            this.unionKeys[2] = new global::Wish.FoodItem().Type;
            this.unionKeys[3] = new global::Wish.FishItem().Type;
            this.unionKeys[4] = new global::Wish.CropItem().Type;
            this.unionKeys[5] = new global::Wish.WateringCanItem().Type;
            this.unionKeys[6] = new global::Wish.AnimalItem().Type;
            this.unionKeys[7] = new global::Wish.PetItem().Type;

        }

        public override int? GetLength() => null;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.Item value)
        {
            if (value == null)
            {
                // Null is written as a -1 size; the 4 bytes written are returned.
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }

            var startOffset = offset;
            // Skips the size slot; it is filled in once the body length is known.
            offset += 4;

            // The key comes from the value's own Type property, so it must match the key its
            // subtype instance reported in the constructor.
            offset += Formatter<TTypeResolver, global::Wish.ItemType>.Default.Serialize(ref bytes, offset, value.Type);
            // The first matching type test wins, so a subtype derived from another listed subtype
            // would have to be tested before it.
            if (value is global::Wish.NormalItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.NormalItem>.Default.Serialize(ref bytes, offset, (global::Wish.NormalItem)value);
            }
            else if (value is global::Wish.ArmorItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.ArmorItem>.Default.Serialize(ref bytes, offset, (global::Wish.ArmorItem)value);
            }
            else if (value is global::Wish.FoodItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.FoodItem>.Default.Serialize(ref bytes, offset, (global::Wish.FoodItem)value);
            }
            else if (value is global::Wish.FishItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.FishItem>.Default.Serialize(ref bytes, offset, (global::Wish.FishItem)value);
            }
            else if (value is global::Wish.CropItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.CropItem>.Default.Serialize(ref bytes, offset, (global::Wish.CropItem)value);
            }
            else if (value is global::Wish.WateringCanItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.WateringCanItem>.Default.Serialize(ref bytes, offset, (global::Wish.WateringCanItem)value);
            }
            else if (value is global::Wish.AnimalItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.AnimalItem>.Default.Serialize(ref bytes, offset, (global::Wish.AnimalItem)value);
            }
            else if (value is global::Wish.PetItem)
            {
                offset += Formatter<TTypeResolver, global::Wish.PetItem>.Default.Serialize(ref bytes, offset, (global::Wish.PetItem)value);
            }
            else
            {
                // An unlisted subtype throws after the key has already been written past the size
                // slot.
                throw new Exception("Unknown subtype of Union:" + value.GetType().FullName);
            }

            // The size covers the 4-byte slot, the key and the body, and is stored back at
            // startOffset.
            var size = offset - startOffset;
            BinaryUtil.WriteInt32(ref bytes, startOffset, size);
            return size;
        }

        public override global::Wish.Item Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize is the stored total from the header, not a sum of the inner sizes, so
            // callers skip the whole record.
            if ((byteSize = BinaryUtil.ReadInt32(ref bytes, offset)) == -1)
            {
                byteSize = 4;
                return null;
            }

            // Steps past the size slot to the key.
            offset += 4;
            int size;

            // The key's length is added to offset so that the body is read from just after it.
            var key = Formatter <TTypeResolver, global::Wish.ItemType >.Default.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;

            global::Wish.Item result;
            // Keys are tested in unionKeys order; each branch reads the body with that subtype's
            // formatter.
            if (this.comparer.Equals(key, this.unionKeys[0]))
            {
                result = Formatter<TTypeResolver, global::Wish.NormalItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[1]))
            {
                result = Formatter<TTypeResolver, global::Wish.ArmorItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[2]))
            {
                result = Formatter<TTypeResolver, global::Wish.FoodItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[3]))
            {
                result = Formatter<TTypeResolver, global::Wish.FishItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[4]))
            {
                result = Formatter<TTypeResolver, global::Wish.CropItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[5]))
            {
                result = Formatter<TTypeResolver, global::Wish.WateringCanItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[6]))
            {
                result = Formatter<TTypeResolver, global::Wish.AnimalItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else if (this.comparer.Equals(key, this.unionKeys[7]))
            {
                result = Formatter<TTypeResolver, global::Wish.PetItem>.Default.Deserialize(ref bytes, offset, tracker, out size);
            }
            else
            {
                // A key matching no listed subtype throws.
                throw new Exception("Unknown unionKey type of Union: " + key.ToString());
            }

            // The body size left in size is not used; byteSize already holds the header total.
            return result;
        }
    }

    /// <summary>
    /// Writes FertilizerType as its underlying value cast to int32, 4 bytes.
    /// </summary>
    public class FertilizerTypeFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.FertilizerType>
          where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() => 4;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FertilizerType value)
        {
            // Returns the bytes written.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)(value));
        }

        public override global::Wish.FertilizerType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Casts back without range checking, so any stored int becomes a FertilizerType value.
            return (global::Wish.FertilizerType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Writes FertilizerType? as a 1-byte presence flag followed by a 4-byte value, always 5 bytes.
    /// </summary>
    public class NullableFertilizerTypeFormatter<TTypeResolver>
        : Formatter<TTypeResolver, global::Wish.FertilizerType?>
          where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength() => 5;

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FertilizerType? value)
        {
            // The flag goes at offset and the value at offset + 1.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)(value.Value));
            }
            else
            {
                // With no value, only the flag is written; this grows the buffer so the value slot
                // still exists and the layout stays 5 bytes.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Returns 5 either way, so null and non-null entries take the same space.
            return 5;
        }

        public override global::Wish.FertilizerType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // Reads the int at offset + 1 only when the flag is true; otherwise returns null.
            // byteSize is 5 in both cases.
            return BinaryUtil.ReadBoolean(ref bytes, offset) ? (global::Wish.FertilizerType?)BinaryUtil.ReadInt32(ref bytes, offset + 1) : null;
        }
    }
}
