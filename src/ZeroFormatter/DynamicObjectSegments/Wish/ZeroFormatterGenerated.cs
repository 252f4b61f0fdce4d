/*
 * Serializes several game data types in a binary object layout and deserializes them lazily. The
 * formatters write a fresh object field by field. Their Deserialize returns an object segment
 * subclass that serves properties from the original byte slice instead of copying them into
 * fields. A segment records writes on a child DirtyTracker. When nothing was written and no extra
 * fixed bytes were built, serializing it copies the stored bytes whole; otherwise it rebuilds the
 * object. A value that is already a segment is handed back to its own Serialize by the formatter.
 * Each object starts with a 4-byte size, where -1 means null, followed by a 4-byte last index.
 */
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Overrides FenceData's one int property, at index 0, so reads and writes go through the
	/// stored byte slice and the tracker instead of a field. The slice shares the caller's array
	/// through ArraySegment rather than copying it.
	/// </summary>
	public class FenceDataObjectSegment<TTypeResolver> : global::Wish.FenceData, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		public override int variation
		{
			get
			{
				// Index 0 must agree with the index Serialize writes for this property. The int
				// type argument must agree with the 4 recorded for it in __elementSizes.
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				// The setter passes __tracker, so a write is recorded on it and CanDirectCopy
				// turns false. After that, Serialize takes its rebuild path instead of copying the
				// stored bytes.
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public FenceDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			// The backing array is copied to a local because BinaryUtil.ReadInt32 takes the array
			// by ref, and a property such as ArraySegment.Array cannot be passed by ref.
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			// The segment works on a child of the caller's tracker. The parameter is reassigned as
			// well, but only the field is used after this line.
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			// Offset + 4 skips the 4-byte size that the formatter's Deserialize read at the slice
			// start, so this reads the last index stored with the bytes. This type's own last
			// index is 0.
			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			// Takes the stored last index, this type's last index (0) and the per-index byte
			// widths. A non-null result makes Serialize rebuild even when no property was written.
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 0, __elementSizes);
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			// True only while the tracker has recorded no write. It mirrors the condition
			// Serialize uses to choose direct copying.
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			// Returns the slice the segment was built over, which points into the original buffer
			// rather than into a copy.
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// Rebuilds when __extraFixedBytes exists or a write was recorded. Otherwise the stored
			// bytes still describe this object exactly and are copied as they are.
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				// Reserves 12 bytes for the header: 4 for the size, 4 for the last index and 4 for
				// each index slot. That is 8 + 4 × (0 + 1) here.
				offset += 12;

				// Writes the int for index 0 after the header. Adding the returned count moves
				// offset to the object's end, which WriteSize needs.
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				// WriteSize fills the reserved header from the start, the end and last index 0.
				// Its return value is what this method reports as bytes written.
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
			}
			else
			{
				// The unchanged path: the original slice is copied into targetBytes at offset, and
				// the copy's length is returned.
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 4 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes a ForageableSaveData as a header plus one bool at index 0. It reads the data back as
	/// a ForageableSaveDataObjectSegment over the input buffer.
	/// </summary>
	public class ForageableSaveDataFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ForageableSaveData>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			// Null declares the size variable, so callers must rely on the count Serialize returns
			// and the byteSize Deserialize reports.
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.ForageableSaveData value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			// A segment from Deserialize serializes itself and can copy its bytes directly when
			// unchanged. The as-cast of a null value gives null, so a null value falls through to
			// the null check.
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				// -1 in the size slot encodes null and takes only these 4 bytes. Deserialize
				// recognises it and reports the same 4.
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			// 12 bytes are reserved for a single-index header. This matches the 12 the segment's
			// Serialize reserves, so both paths lay out the same bytes.
			offset += 12;

			// Index 0 must be the index the segment's active getter reads. Through TTypeResolver
			// the bool goes to its formatter, which the segment expects to take 1 byte.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, bool>(ref bytes, startOffset, offset, 0, value.active);
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
		}

		public override global::Wish.ForageableSaveData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			// The first int is the whole object's byte size. It bounds the slice handed to the
			// segment and tells the caller how far to advance.
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			// No field is read here: the segment gets the slice from offset for byteSize bytes and
			// decodes properties only when they are accessed.
			return new ZeroFormatter.DynamicObjectSegments.Wish.ForageableSaveDataObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Same shape as FenceData's segment, but the single property at index 0 is a bool, so
	/// __elementSizes records 1 byte for it.
	/// </summary>
	public class ForageableSaveDataObjectSegment<TTypeResolver> : global::Wish.ForageableSaveData, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		public override bool active
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, bool>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, bool>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public ForageableSaveDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			// Passes 0 as this type's last index. Serialize's rebuild condition depends on whether
			// the result is null.
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 0, __elementSizes);
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			// An untouched segment still rebuilds when the constructor produced __extraFixedBytes,
			// so the output follows this type's layout.
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				offset += 12;

				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, bool>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
			}
			else
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 1 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes a HouseData as playerNumber at index 0 and tier at index 1, which makes its last
	/// index 1.
	/// </summary>
	public class HouseDataFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.HouseData>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.HouseData value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			// 16 = 8 + 4 × 2 for two index slots. If both ints take the 4 bytes the segment's
			// __elementSizes records, a fresh HouseData totals 16 + 4 + 4 = 24 bytes.
			offset += 16;

			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 0, value.playerNumber);
			// Fields are written in ascending index order because each call appends at the running
			// offset, which the previous call advanced.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 1, value.tier);
			// The last index passed here, 1, must equal the index of the final field written. It
			// is also the value the segment's constructor later reads at offset + 4.
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
		}

		public override global::Wish.HouseData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			// The slice covers exactly byteSize bytes, so a following object in the same buffer
			// starts at offset + byteSize.
			return new ZeroFormatter.DynamicObjectSegments.Wish.HouseDataObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Overrides HouseData's two ints so each property reads and writes its own index in the stored
	/// bytes.
	/// </summary>
	public class HouseDataObjectSegment<TTypeResolver> : global::Wish.HouseData, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		public override int playerNumber
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}
		
		public override int tier
		{
			get
			{
				// tier is tied to index 1. It is the index, not the order of declaration, that
				// links this property to its bytes and to the formatter's second write.
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public HouseDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			// Passes 1 as this type's last index, together with widths { 4, 4 } for the two int
			// slots.
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 1, __elementSizes);
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				// 16 bytes again, matching the formatter, so a rebuilt HouseData and a fresh one
				// have the same header size.
				offset += 16;

				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				// Index 1 follows index 0 at the offset the first write left. Both take their
				// values from the stored bytes, __extraFixedBytes or recorded writes through the
				// same helper.
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
			}
			else
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 4, 4 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes a TreasureChestData as one bool, opening, at index 0. It reads the data back as a
	/// TreasureChestDataObjectSegment.
	/// </summary>
	public class TreasureChestDataFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.TreasureChestData>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.TreasureChestData value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			offset += 12;

			// The value is read from the object's opening property at this point, so the bytes
			// reflect its state when Serialize runs.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, bool>(ref bytes, startOffset, offset, 0, value.opening);
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 0);
		}

		public override global::Wish.TreasureChestData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			return new ZeroFormatter.DynamicObjectSegments.Wish.TreasureChestDataObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Lazy view of a TreasureChestData whose only property, opening, is a 1-byte bool at index 0.
	/// </summary>
	public class TreasureChestDataObjectSegment<TTypeResolver> : global::Wish.TreasureChestData, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		public override bool opening
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, bool>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, bool>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public TreasureChestDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			// With a stored last index equal to 0, the stored layout has the one slot this type
			// defines.
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 0, __elementSizes);
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				// Same 12-byte header as the formatter path for a last index of 0.
				offset += 12;

				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, bool>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 0);
			}
			else
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 1 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes a Profession with a float at index 0, a Dictionary&lt;int, bool&gt; at 1 and an int
	/// at 2, so its last index is 2.
	/// </summary>
	public class ProfessionFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.Profession>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.Profession value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			// 20 = 8 + 4 × 3 for three index slots, reserved before any field is written.
			offset += 20;

			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, float>(ref bytes, startOffset, offset, 0, value.experience);
			// The dictionary goes through whatever formatter TTypeResolver supplies, and its size
			// depends on its contents. skillPoints therefore lands at an offset that only the
			// running offset knows.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<int, bool>>(ref bytes, startOffset, offset, 1, value.nodes);
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 2, value.skillPoints);
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
		}

		public override global::Wish.Profession Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			return new ZeroFormatter.DynamicObjectSegments.Wish.ProfessionObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Overrides Profession so the two numeric properties come from fixed slots and nodes comes
	/// from a cached, separately decoded segment.
	/// </summary>
	public class ProfessionObjectSegment<TTypeResolver> : global::Wish.Profession, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		public override float experience
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, float>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, float>(this.__originalBytes, 0, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}
		
		ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, bool>> _nodes;
		
		public override System.Collections.Generic.Dictionary<int, bool> nodes
		{
			get
			{
				// nodes is variable in size (0 in __elementSizes), so it is served through a
				// CacheSegment instead of GetFixedProperty.
				return this._nodes.Value;
			}
			set
			{
				// The assignment goes to the CacheSegment, which shares __tracker, rather than to
				// the byte slice.
				this._nodes.Value = value;
			}
		}

		public override int skillPoints
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(this.__originalBytes, 2, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public ProfessionObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			// Passes 2 as this type's last index. The width 0 for nodes marks it as the one slot
			// without a fixed byte size.
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 2, __elementSizes);
			

			// Built after __tracker is set, so the CacheSegment receives the child tracker.
			// GetSegment takes index 1's bytes out of the stored slice using the stored last
			// index.
			this._nodes = new CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, bool>>(this.__tracker, ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 1, this.__binaryLastIndex, this.__tracker));
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				offset += 20;

				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, float>(ref targetBytes, startOffset, offset, 0, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				// _nodes is passed by ref, so the helper can replace it. A readonly field cannot
				// be passed by ref outside a constructor, which is why this field is not readonly.
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, bool>>(ref targetBytes, startOffset, offset, 1, ref this._nodes);
				// Index 2 is written only after the dictionary, because its position depends on
				// how many bytes the dictionary took.
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 2, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 2);
			}
			else
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 4, 0, 4 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes an InventoryItemData as an Item object at index 0 and an int Amount at index 1.
	/// </summary>
	public class InventoryItemDataFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.InventoryItemData>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.InventoryItemData value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			// Two index slots, so the header is 8 + 4 × 2 = 16 bytes.
			offset += 16;

			// Item is another object type, so its own resolved formatter writes it. That formatter
			// may itself write -1 for a null Item.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.Item>(ref bytes, startOffset, offset, 0, value.Item);
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 1, value.Amount);
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 1);
		}

		public override global::Wish.InventoryItemData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			return new ZeroFormatter.DynamicObjectSegments.Wish.InventoryItemDataObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish {

	using System;
	using ZeroFormatter.Segments;

	/// <summary>
	/// Lazy view of InventoryItemData in which the variable-size Item comes first (width 0) and the
	/// fixed int Amount follows it (width 4).
	/// </summary>
	public class InventoryItemDataObjectSegment<TTypeResolver> : global::Wish.InventoryItemData, ZeroFormatter.Segments.IZeroFormatterSegment
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		readonly System.ArraySegment<byte> __originalBytes;
		readonly DirtyTracker __tracker;
		readonly int __binaryLastIndex;
		readonly byte[] __extraFixedBytes;

		
		ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.Item> _Item;
		
		public override global::Wish.Item Item
		{
			get
			{
				return this._Item.Value;
			}
			set
			{
				this._Item.Value = value;
			}
		}

		public override int Amount
		{
			get
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, this.__tracker);
			}
			set
			{
				ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(this.__originalBytes, 1, this.__binaryLastIndex, this.__extraFixedBytes, value, this.__tracker);
			}
		}

		// Constructor
		public InventoryItemDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
		{
			var bytes = originalBytes.Array;

			this.__originalBytes = originalBytes;
			this.__tracker = dirtyTracker = dirtyTracker.CreateChild();

			this.__binaryLastIndex = ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
			this.__extraFixedBytes = ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(this.__binaryLastIndex, 1, __elementSizes);
			

			// _Item wraps index 0's bytes in a CacheSegment sharing __tracker. This gives Item its
			// own path for decoding and for recording writes, separate from Amount's.
			this._Item = new CacheSegment<TTypeResolver, global::Wish.Item>(this.__tracker, ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, this.__binaryLastIndex, this.__tracker));
		}

		// Public Methods
		
		public bool CanDirectCopy()
		{
			return !this.__tracker.IsDirty;
		}

		public ArraySegment<byte> GetBufferReference()
		{
			return this.__originalBytes;
		}

		public int Serialize(ref byte[] targetBytes, int offset)
		{
			if (this.__extraFixedBytes != null || __tracker.IsDirty)
			{
				var startOffset = offset;
				offset += 16;

				// Item goes first, matching index 0, and is passed by ref so the helper can
				// replace the cache segment. Amount is then written at the offset Item left.
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.Item>(ref targetBytes, startOffset, offset, 0, ref this._Item);
				offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, startOffset, offset, 1, this.__binaryLastIndex, this.__originalBytes, this.__extraFixedBytes, this.__tracker);
				return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, startOffset, offset, 1);
			}
			else
			{
				return ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
			}
		}
		
		static readonly int[] __elementSizes = new int[] { 0, 4 };
		
	}
}
namespace ZeroFormatter.DynamicObjectSegments.Wish  {
	
	using System;
	using System.Collections.Generic;
	
	using ZeroFormatter;
	using ZeroFormatter.Formatters;
	using ZeroFormatter.Internal;
	using ZeroFormatter.Segments;
	
	/// <summary>
	/// Writes an ArmorItem as an int id at index 0, a list of Stat at 1 and an ItemQuality at 2. It
	/// reads the data back as an ArmorItemObjectSegment.
	/// </summary>
	public class ArmorItemFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ArmorItem>
		where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
	{

		
		public override Nullable<int> GetLength()
		{
			return null;
		}

		public override int Serialize(ref byte[] bytes, int offset, global::Wish.ArmorItem value)
		{
			var segment = value as ZeroFormatter.Segments.IZeroFormatterSegment;
			if (segment != null) return segment.Serialize(ref bytes, offset);

			if (value == null)
			{
				BinaryUtil.WriteInt32(ref bytes, offset, -1);
				return 4;
			}

			var startOffset = offset;
			// Three index slots, so 20 bytes of header are reserved, as in ProfessionFormatter.
			offset += 20;

			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, startOffset, offset, 0, value.id);
			// The type argument is IList<Stat>, so TTypeResolver is asked for the formatter of
			// that interface, whatever concrete list Stats holds.
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.IList<global::Wish.Stat>>(ref bytes, startOffset, offset, 1, value.Stats);
			offset += ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.ItemQuality>(ref bytes, startOffset, offset, 2, value.Quality);
			// The last index, 2, matches the final write. Changing the number of fields means
			// changing this value, the header size above and the reading side together.
			return ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, 2);
		}

		public override global::Wish.ArmorItem Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
		{
			byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
			if (byteSize == -1)
			{
				byteSize = 4;
				return null;
			}
			// byteSize still holds the size read from the buffer here, and the caller uses it to
			// step past this object.
			return new ZeroFormatter.DynamicObjectSegments.Wish.ArmorItemObjectSegment<TTypeResolver>(tracker, new ArraySegment<byte>(bytes, offset, byteSize));
		}
	}
}
