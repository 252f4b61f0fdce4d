/*
 * Lets serialized item records be read as objects whose fixed-size members are read and set
 * through their original byte buffer, and writes such records from plain instances. Each
 * formatter's Deserialize reads the leading size int, turns -1 into null, and otherwise passes an
 * ArraySegment over the same array to the matching ObjectSegment constructor. That constructor
 * makes a child DirtyTracker, reads the record's last index from the int at offset 4, and each
 * fixed-size property then calls ObjectSegmentHelper with its member index. On Serialize a segment
 * copies its original bytes as one block unless it has extra fixed bytes or a dirty tracker, in
 * which case it rebuilds the record member by member in index order.
 */
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Armor items have three members: id at index 0, Stats at index 1 and Quality at index 2. The
    /// two fixed-size members go through ObjectSegmentHelper on each access, while Stats is
    /// deserialized once in the constructor and then kept in a field.
    /// </summary>
    public class ArmorItemObjectSegment<TTypeResolver> : global::Wish.ArmorItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Byte widths per member index, given to CreateExtraFixedBytes; index 1 is 0 because Stats
        /// is a variable-length segment, not a fixed-size slot.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 0, 4 };
        /// <summary>
        /// The record's bytes as the formatter handed them over, starting at the size prefix;
        /// GetBufferReference returns it and DirectCopyAll copies it when nothing forces a rebuild.
        /// </summary>
        readonly System.ArraySegment<byte> __originalBytes;
        /// <summary>
        /// Child of the tracker given to the constructor; the Stats segment is attached to it too,
        /// and CanDirectCopy and Serialize both read its IsDirty.
        /// </summary>
        readonly DirtyTracker __tracker;
        /// <summary>
        /// Last member index as recorded in the incoming bytes, read from offset 4 of the record;
        /// it is kept apart from this type's own last index (2), which CreateExtraFixedBytes
        /// receives as a separate argument.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Result of CreateExtraFixedBytes; every fixed-size get, set and serialize call receives
        /// it, and Serialize treats any non-null value as a reason to rebuild rather than copy.
        /// </summary>
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// Stats as deserialized in the constructor or assigned since; Serialize writes from this
        /// field, not from the original bytes.
        /// </summary>
        System.Collections.Generic.IList<global::Wish.Stat> _Stats;
        
        /// <summary>
        /// Member index 0, width 4 in __elementSizes. Getter and setter give the helper the same
        /// buffer, recorded last index, extra bytes and tracker; the setter adds the new value.
        /// </summary>
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        /// <summary>
        /// Stats bypasses ObjectSegmentHelper on get and set, so its accessors touch only _Stats.
        /// </summary>
        public override System.Collections.Generic.IList<global::Wish.Stat> Stats
        {
            get
            {
                return this._Stats;
            }
            set
            {
                // Marked before the swap because nothing else records a replaced list: with a
                // clean tracker and no extra fixed bytes, Serialize would copy the original bytes
                // and drop the new list.
                this.__tracker.Dirty();
                this._Stats = value;
            }
        }
        /// <summary>
        /// Index 2, so its position comes after Stats even though Stats is stored in a field rather
        /// than read through the helper.
        /// </summary>
        public override global::Wish.ItemQuality Quality
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        /// <summary>
        /// Expects the record to start with its size int followed by the last-index int. Reads that
        /// header, prepares the extra fixed bytes, then deserializes Stats; the fixed members are
        /// not read here but on each property access.
        /// </summary>
        public ArmorItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            // Reassigning the parameter as well means the DeserializeSegment call below hands
            // Stats this object's child tracker, not the parent.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // Offset + 4 skips the size int; the local copy of the array reference exists because
            // ReadInt32 takes the array by ref.
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // Passes the recorded last index, this type's last index 2 and the width table;
            // whatever comes back decides, via the null check in Serialize, whether a rebuild is
            // forced.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 2, ArmorItemObjectSegment<TTypeResolver>.__elementSizes);
            // Reads member index 1 out of the same bytes with the child tracker, so the list is
            // tracked under this segment.
            this._Stats = ZeroFormatter.Segments.ObjectSegmentHelper.DeserializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.Stat>>(originalBytes, 1, this.__binaryLastIndex, dirtyTracker);
        }
        
        /// <summary>
        /// Looks only at the tracker; Serialize also rebuilds when __extraFixedBytes is non-null,
        /// so true here does not by itself mean Serialize will copy.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        /// <summary>
        /// Returns the exact segment the constructor received, same array and offset, not a copy.
        /// </summary>
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        /// <summary>
        /// Writes the record at offset and returns the byte count from the final helper call;
        /// targetBytes is by ref, so callers must use the array it refers to after the call.
        /// </summary>
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // A direct copy needs both no extra fixed bytes and a clean tracker; either one alone
            // sends the record through the rebuild.
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // Skips a 20-byte header: 4 for the size, 4 for the last index and 4 for each of
                // indices 0 to 2, giving 8 + 3 × 4 = 20. Every call below also gets startOffset so
                // it can address that header.
                offset += 20;
                // Each call returns the bytes it wrote, so offset moves past index 0 before index
                // 1 is written; the members are written in index order.
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                // Stats is written from _Stats, so a list replaced through the setter ends up in
                // the output.
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeSegment<TTypeResolver, System.Collections.Generic.IList<global::Wish.Stat>>(ref targetBytes, startOffset, offset, 1, this._Stats);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::Wish.ItemQuality>(ref targetBytes, startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                // 2 is this type's last index; WriteSize's return value is what Serialize returns.
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
            }
            else
            {
                // Clean record with no extra fixed bytes: the original bytes go out unchanged in
                // one block, and DirectCopyAll's result is returned as the count.
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes NormalItem values that are not segments member by member, and reads records back as
    /// NormalItemObjectSegment views over the source array.
    /// </summary>
    public class NormalItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.NormalItem> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// null marks the length as variable; each record's size is only known from its own prefix.
        /// </summary>
        public override System.Nullable<int> GetLength()
        {
            return null;
        }
        /// <summary>
        /// Three cases: a segment value serializes itself, null writes just the -1 marker, and any
        /// other instance is written from its properties.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.NormalItem value)
        {
            var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            // Checked first so a value produced by Deserialize goes through its own Serialize and
            // can copy its original bytes; a null value fails the as-cast and falls through to the
            // next check.
            if (segment != null) return segment.Serialize(ref bytes, offset);
            if (value == null)
            {
                // -1 in the size slot is the null marker Deserialize looks for; those 4 bytes are
                // all that is written.
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var startOffset = offset;
            // 12 = 4 for the size + 4 for the last index + 4 for index 0, this type's only member.
            offset += 12;
            // SerializeFromFormatter takes the value read from the property, unlike a segment's
            // SerializeFixedLength, which is given the original buffer and extra bytes instead.
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 0, value.id);
            // Last index 0; the result is this method's byte count.
            return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
        }
        /// <summary>
        /// Reads the size int at offset; -1 yields null with byteSize set to 4, and any other size
        /// wraps that many bytes from offset without copying them.
        /// </summary>
        public override global::Wish.NormalItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize covers the whole record including its own 4-byte prefix, since the wrapped
            // segment below starts at offset itself.
            byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                // Corrects byteSize so the caller steps over the 4-byte marker instead of moving
                // by -1.
                byteSize = 4;
                return null;
            }
            // ArraySegment holds a reference to bytes, so the segment keeps reading from the
            // caller's array for as long as it lives.
            return new NormalItemObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// NormalItem has only id, so every helper call here uses member index 0 and this type's last
    /// index is 0.
    /// </summary>
    public class NormalItemObjectSegment<TTypeResolver> : global::Wish.NormalItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// A single 4-byte width, for id.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4 };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public NormalItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // 0 is this type's last index, since id is its only member.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 0, NormalItemObjectSegment<TTypeResolver>.__elementSizes);
        }
        
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // 12-byte header: size, last index and one 4-byte slot for index 0, matching
                // NormalItemFormatter.Serialize.
                offset += 12;
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
            }
            else
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// FoodItem is written with id, Quality and Leftovers at indices 0, 1 and 2.
    /// </summary>
    public class FoodItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.FoodItem> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override System.Nullable<int> GetLength()
        {
            return null;
        }
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FoodItem value)
        {
            var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);
            if (value == null)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var startOffset = offset;
            // 20 = 8 + 3 × 4, one 4-byte slot for each of indices 0 to 2.
            offset += 20;
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 0, value.id);
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.ItemQuality>(ref bytes, startOffset, offset, 1, value.Quality);
            // Leftovers is a System.Boolean; FoodItemObjectSegment's width table gives index 2 a
            // width of 1.
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Boolean>(ref bytes, startOffset, offset, 2, value.Leftovers);
            // Last index 2 matches the three members written above.
            return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
        }
        public override global::Wish.FoodItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            // The constructor of FoodItemObjectSegment reads the last index from offset + 4 of
            // this segment.
            return new FoodItemObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// All three FoodItem members are fixed-size, so the constructor deserializes nothing and every
    /// property goes through ObjectSegmentHelper.
    /// </summary>
    public class FoodItemObjectSegment<TTypeResolver> : global::Wish.FoodItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Widths 4, 4 and 1 for id, Quality and Leftovers.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 4, 1 };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public override global::Wish.ItemQuality Quality
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        /// <summary>
        /// Index 2 with width 1, read and written as System.Boolean.
        /// </summary>
        public override System.Boolean Leftovers
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Boolean>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Boolean>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public FoodItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // 2 is this type's last index, the position of Leftovers.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 2, FoodItemObjectSegment<TTypeResolver>.__elementSizes);
        }
        
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // The same 20-byte header FoodItemFormatter.Serialize reserves, so both write
                // paths use the same layout for indices 0 to 2.
                offset += 20;
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::Wish.ItemQuality>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Boolean>(ref targetBytes, startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
            }
            else
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// FishItem is written with id, Length and Quality at indices 0, 1 and 2; Quality sits at index
    /// 2 here but at index 1 in FoodItem.
    /// </summary>
    public class FishItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.FishItem> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override System.Nullable<int> GetLength()
        {
            return null;
        }
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FishItem value)
        {
            var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);
            if (value == null)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var startOffset = offset;
            // 20 = 8 + 3 × 4 for indices 0 to 2.
            offset += 20;
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 0, value.id);
            // Length goes out as System.Single at index 1; the segment's width table gives it 4.
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Single>(ref bytes, startOffset, offset, 1, value.Length);
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.ItemQuality>(ref bytes, startOffset, offset, 2, value.Quality);
            return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
        }
        public override global::Wish.FishItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            // The record is wrapped, not copied, as with the other formatters.
            return new FishItemObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    public class FishItemObjectSegment<TTypeResolver> : global::Wish.FishItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Three 4-byte widths: id, Length and Quality.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 4, 4 };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        /// <summary>
        /// Index 1, typed System.Single as in FishItemFormatter.Serialize, so both paths agree on
        /// the member's type.
        /// </summary>
        public override float Length
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Single>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Single>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public override global::Wish.ItemQuality Quality
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public FishItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // 2 is this type's last index, the position of Quality.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 2, FishItemObjectSegment<TTypeResolver>.__elementSizes);
        }
        
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // Same 20-byte header as FishItemFormatter.Serialize reserves.
                offset += 20;
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Single>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                // Quality comes after Length, at index 2, matching the formatter's order.
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::Wish.ItemQuality>(ref targetBytes, startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
            }
            else
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// CropItem has id and Quality at indices 0 and 1.
    /// </summary>
    public class CropItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.CropItem> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override System.Nullable<int> GetLength()
        {
            return null;
        }
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.CropItem value)
        {
            var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);
            if (value == null)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var startOffset = offset;
            // 16 = 8 + 2 × 4 for indices 0 and 1.
            offset += 16;
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 0, value.id);
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.ItemQuality>(ref bytes, startOffset, offset, 1, value.Quality);
            // Last index 1, one less than the three-member items.
            return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
        }
        public override global::Wish.CropItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            return new CropItemObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Two fixed-size members, so every property goes through ObjectSegmentHelper and no field
    /// holds deserialized values.
    /// </summary>
    public class CropItemObjectSegment<TTypeResolver> : global::Wish.CropItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Widths for id and Quality, 4 each.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 4 };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public override global::Wish.ItemQuality Quality
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, global::Wish.ItemQuality>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public CropItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // 1 is this type's last index, the position of Quality.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 1, CropItemObjectSegment<TTypeResolver>.__elementSizes);
        }
        
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // 16-byte header as in CropItemFormatter.Serialize.
                offset += 16;
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, global::Wish.ItemQuality>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
            }
            else
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// WateringCanItem has id and WaterAmount, both System.Int32, at indices 0 and 1.
    /// </summary>
    public class WateringCanItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.WateringCanItem> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override System.Nullable<int> GetLength()
        {
            return null;
        }
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WateringCanItem value)
        {
            var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
            if (segment != null) return segment.Serialize(ref bytes, offset);
            if (value == null)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var startOffset = offset;
            // 16 = 8 + 2 × 4, slots for indices 0 and 1.
            offset += 16;
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 0, value.id);
            // WaterAmount is written at index 1 through the same Int32 path as id.
            offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Int32>(ref bytes, startOffset, offset, 1, value.WaterAmount);
            // 1 is the last index, covering both members.
            return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
        }
        public override global::Wish.WateringCanItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            return new WateringCanItemObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    public class WateringCanItemObjectSegment<TTypeResolver> : global::Wish.WateringCanItem, ZeroFormatter.Segments.IZeroFormatterSegment where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Widths 4 and 4 for id and WaterAmount.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 4, 4 };
        readonly System.ArraySegment<byte> __originalBytes;
        readonly DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        
        public override int id
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        /// <summary>
        /// Index 1, System.Int32, matching WateringCanItemFormatter.Serialize.
        /// </summary>
        public override int WaterAmount
        {
            get
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
            }
            set
            {
                ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, System.Int32>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
            }
        }
        public WateringCanItemObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            var originalArray = originalBytes.Array;
            this.__originalBytes = originalBytes;
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref originalArray, originalBytes.Offset + 4);
            // 1 is this type's last index, the position of WaterAmount.
            this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 1, WateringCanItemObjectSegment<TTypeResolver>.__elementSizes);
        }
        
        public bool CanDirectCopy()
        {
            return !this.__tracker.IsDirty;
        }
        
        public System.ArraySegment<byte> GetBufferReference()
        {
            return this.__originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            if ((this.__extraFixedBytes != null || this.__tracker.IsDirty))
            {
                int startOffset = offset;
                // 16-byte header as in WateringCanItemFormatter.Serialize.
                offset += 16;
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, System.Int32>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
                // Last index 1; WriteSize's result is returned as this method's byte count.
                return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
            }
            else
            {
                return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
