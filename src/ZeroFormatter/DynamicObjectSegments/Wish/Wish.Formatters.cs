/*
 * Converts a set of game enum types to and from ZeroFormatter's binary form, and supplies equality
 * comparers for them. Each plain formatter stores an enum as its 32-bit integer form in four
 * bytes, with no header. Each nullable formatter puts a one-byte presence flag before those four
 * bytes, so the slot is five bytes whether or not a value exists. Each comparer tests equality
 * with the enum's own == and hashes by the integer form. The classes share no state, and each one
 * stands alone.
 */
using ZeroFormatter;
using ZeroFormatter.Formatters;
using ZeroFormatter.Comparers;
using ZeroFormatter.Segments;
using ZeroFormatter.Internal;
using System.Collections.Generic;


// FertilizerTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Equality and hashing for FertilizerType that rely only on the enum's numeric value, so two
    /// variables holding the same member are equal and share a hash code.
    /// </summary>
    public class FertilizerTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.FertilizerType>
    {

        public bool Equals(global::Wish.FertilizerType x, global::Wish.FertilizerType y)
        {
            // Enum == compares the underlying integers, so a number outside the named members
            // still compares correctly against the same number.
            return x == y;
        }

        public int GetHashCode(global::Wish.FertilizerType x)
        {
            // The hash is the integer itself: a member with value 3 hashes to 3. Equal values
            // therefore always produce equal hashes, as Equals above requires.
            return (int)x;
        }
    }
}

// DataBrushTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes and reads DataBrushType as a bare 32-bit integer with no header or flag, so the
    /// encoded size never depends on the value.
    /// </summary>
    public class DataBrushTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.DataBrushType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        /// <summary>
        /// A non-null length marks this encoding as fixed-size. It must match the four bytes
        /// Serialize writes and the byteSize Deserialize reports, or the fields after it would be
        /// read at the wrong offsets.
        /// </summary>
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.DataBrushType value)
        {
            // The return value is the number of bytes written, passed straight through from
            // WriteInt32.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.DataBrushType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize is set before the read so the caller can step past this field; it is four
            // whatever value is read.
            byteSize = 4;
            // The cast accepts any integer, so a stored number with no named DataBrushType member
            // comes back as that raw enum value rather than causing an error.
            return (global::Wish.DataBrushType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableDataBrushTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable DataBrushType in a fixed five-byte slot: one flag byte, then four value bytes. At
    /// offset 10, the flag sits at byte 10, the value at bytes 11 to 14, and the next field starts
    /// at 15.
    /// </summary>
    public class NullableDataBrushTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.DataBrushType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Five bytes are reported even for null, because Serialize reserves the whole slot in
            // both cases.
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.DataBrushType? value)
        {
            // The flag is written first so a reader can tell null apart before it touches the
            // value bytes.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The value bytes start one past the flag byte.
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // With no value, nothing is written to the four trailing bytes, but the buffer is
                // still grown if needed. This keeps the fixed five-byte length true for anything
                // written after this slot.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // A constant 5 rather than a sum of the writes, so the returned size matches GetLength
            // in both branches.
            return 5;
        }

        public override global::Wish.DataBrushType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Set before the null check, so a null still uses up all five bytes and the caller's
            // next offset stays aligned.
            byteSize = 5;
            // A false flag means the four following bytes carry nothing meaningful, so they are
            // not read.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads from offset + 1, the position where Serialize placed the integer.
            return (global::Wish.DataBrushType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// DataBrushTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// The same value-based equality as the FertilizerType comparer, here for DataBrushType.
    /// </summary>
    public class DataBrushTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.DataBrushType>
    {

        public bool Equals(global::Wish.DataBrushType x, global::Wish.DataBrushType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.DataBrushType x)
        {
            // The hash equals the enum's integer value, so a member defined as -1 hashes to -1;
            // IEqualityComparer allows negative hashes.
            return (int)x;
        }
    }
}

// PlacementTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for PlacementType, laid out exactly like the DataBrushType
    /// formatter.
    /// </summary>
    public class PlacementTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.PlacementType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Matches the single WriteInt32 in Serialize.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.PlacementType value)
        {
            // Only the numeric value is stored, never the member name. Renaming a member leaves
            // stored data readable, but renumbering one changes what old bytes decode to.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.PlacementType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Fixed at four, independent of the bytes read.
            byteSize = 4;
            // Reads from the same offset Serialize wrote to; there is no flag or prefix to skip.
            return (global::Wish.PlacementType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullablePlacementTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable PlacementType using the flag-plus-value layout, five bytes in total.
    /// </summary>
    public class NullablePlacementTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.PlacementType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.PlacementType? value)
        {
            // HasValue becomes the flag byte. For null the flag is false, and Deserialize then
            // returns null without reading further.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Grows the buffer when needed even though nothing is written, so the reserved
                // slot is backed by real bytes.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // The same size is returned for null and non-null, so a caller computing offsets never
            // needs to branch on the value.
            return 5;
        }

        public override global::Wish.PlacementType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Five in every case, null included.
            byteSize = 5;
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // The integer after the flag byte is cast back to PlacementType; any stored number is
            // accepted.
            return (global::Wish.PlacementType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// PlacementTypeEqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for PlacementType.
    /// </summary>
    public class PlacementTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.PlacementType>
    {

        public bool Equals(global::Wish.PlacementType x, global::Wish.PlacementType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.PlacementType x)
        {
            // The hash is the plain integer value; for example, value 2 hashes to 2.
            return (int)x;
        }
    }
}

// WaterTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for WaterType.
    /// </summary>
    public class WaterTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WaterType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Must stay in step with Serialize and Deserialize, which both use four bytes.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WaterType value)
        {
            // The enum is widened to int for WriteInt32, whose result is returned as the written
            // size.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.WaterType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The size is known without inspecting the data.
            byteSize = 4;
            // The integer at offset becomes the WaterType value directly, even if no named member
            // has that number.
            return (global::Wish.WaterType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableWaterTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable WaterType: a flag byte, then the four-byte integer. The slot is always five bytes.
    /// </summary>
    public class NullableWaterTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WaterType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WaterType? value)
        {
            // The flag byte records whether a value follows.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The integer is written one byte after the flag, at offsets offset+1 to offset+4.
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // For null the trailing four bytes are left unwritten, but the buffer is still
                // made large enough to hold them.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.WaterType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Reported as five before the flag is read, so null and non-null advance the reader
            // equally.
            byteSize = 5;
            // A false flag yields null, and the value bytes are skipped.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Decodes the integer that follows the flag.
            return (global::Wish.WaterType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// WaterTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for WaterType.
    /// </summary>
    public class WaterTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.WaterType>
    {

        public bool Equals(global::Wish.WaterType x, global::Wish.WaterType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.WaterType x)
        {
            // Hashes by the integer form, which is consistent with Equals comparing by value.
            return (int)x;
        }
    }
}

// TreeTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for TreeType.
    /// </summary>
    public class TreeTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.TreeType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.TreeType value)
        {
            // Writes the integer form at offset and returns the byte count reported by WriteInt32.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.TreeType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // A constant four, matching GetLength.
            byteSize = 4;
            // No range check: out-of-range numbers become unnamed TreeType values.
            return (global::Wish.TreeType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableTreeTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable TreeType using the same five-byte flag-plus-value slot as the other nullable
    /// formatters here.
    /// </summary>
    public class NullableTreeTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.TreeType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.TreeType? value)
        {
            // The flag is written before the branch, so it is present for both null and non-null.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Keeps the buffer long enough for the full slot when there is no value to write.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.TreeType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Always five, so fields after this one are found at a fixed distance.
            byteSize = 5;
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads the value from the four bytes after the flag.
            return (global::Wish.TreeType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// TreeTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for TreeType.
    /// </summary>
    public class TreeTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.TreeType>
    {

        public bool Equals(global::Wish.TreeType x, global::Wish.TreeType y)
        {
            // Compares the underlying integers through the enum's == operator.
            return x == y;
        }

        public int GetHashCode(global::Wish.TreeType x)
        {
            // Each distinct integer value gets its own hash, so distinct members never collide.
            return (int)x;
        }
    }
}

// FoliageTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for FoliageType.
    /// </summary>
    public class FoliageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.FoliageType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FoliageType value)
        {
            // Stores the integer form; the written byte count becomes the return value.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.FoliageType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Casts the stored integer back without validation.
            return (global::Wish.FoliageType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableFoliageTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable FoliageType stored as a presence flag followed by the integer, five bytes in total.
    /// </summary>
    public class NullableFoliageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.FoliageType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FoliageType? value)
        {
            // Writes true or false into the first byte of the slot.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {

                // With no value, the buffer is still sized for the whole slot, so the returned
                // length of 5 refers to bytes that exist.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.FoliageType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Fixed at five whatever the flag says.
            byteSize = 5;
            // A null is recognised from the flag alone.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads from offset + 1, past the flag byte.
            return (global::Wish.FoliageType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// FoliageTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for FoliageType.
    /// </summary>
    public class FoliageTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.FoliageType>
    {

        public bool Equals(global::Wish.FoliageType x, global::Wish.FoliageType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.FoliageType x)
        {
            // The integer form serves as the hash.
            return (int)x;
        }
    }
}

// ForageTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for ForageType.
    /// </summary>
    public class ForageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ForageType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ForageType value)
        {
            // Writes the integer form and returns the number of bytes written.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.ForageType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Known in advance, since the encoding has no variable part.
            byteSize = 4;
            // Any integer read here is returned as a ForageType, whether or not a named member has
            // that value.
            return (global::Wish.ForageType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableForageTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable ForageType: one flag byte at offset, then the integer at offset + 1.
    /// </summary>
    public class NullableForageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ForageType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ForageType? value)
        {
            // The presence flag comes first in the slot.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Makes the buffer cover the unwritten value bytes, so the slot keeps its fixed
                // size.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.ForageType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Five for both outcomes below.
            byteSize = 5;
            // If the flag is false, the method returns null and the value bytes are never read.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Decodes the integer placed after the flag.
            return (global::Wish.ForageType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ForageTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for ForageType.
    /// </summary>
    public class ForageTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.ForageType>
    {

        public bool Equals(global::Wish.ForageType x, global::Wish.ForageType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ForageType x)
        {
            // Hashes by the enum's integer form.
            return (int)x;
        }
    }
}

// BuffTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for BuffType.
    /// </summary>
    public class BuffTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.BuffType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.BuffType value)
        {
            // The enum value is stored as an int; the return value is the written byte count.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.BuffType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Always four.
            byteSize = 4;
            // The stored integer is cast straight back to BuffType.
            return (global::Wish.BuffType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableBuffTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable BuffType. At offset 0 the flag is byte 0, the value is bytes 1 to 4, and 5 is
    /// returned.
    /// </summary>
    public class NullableBuffTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.BuffType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.BuffType? value)
        {
            // Records presence before the optional value.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // Writes the integer immediately after the flag.
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // No value to write, but the buffer is still grown if needed to cover the reserved
                // slot.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.BuffType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Five in every case, which keeps the caller's offsets consistent.
            byteSize = 5;
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads the integer that follows a true flag.
            return (global::Wish.BuffType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// BuffTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for BuffType.
    /// </summary>
    public class BuffTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.BuffType>
    {

        public bool Equals(global::Wish.BuffType x, global::Wish.BuffType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.BuffType x)
        {
            // The hash is the integer value of the member.
            return (int)x;
        }
    }
}

// DamageTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for DamageType.
    /// </summary>
    public class DamageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.DamageType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.DamageType value)
        {
            // Stores the integer form and returns the byte count from WriteInt32.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.DamageType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Any stored integer becomes a DamageType value, named or not.
            return (global::Wish.DamageType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableDamageTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable DamageType in a five-byte slot: a flag, then the integer.
    /// </summary>
    public class NullableDamageTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.DamageType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.DamageType? value)
        {
            // The flag byte says whether the next four bytes hold a value.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Sizes the buffer for the unused value bytes, so the slot length stays fixed at
                // five.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.DamageType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The full slot is consumed even when the result is null.
            byteSize = 5;
            // A false flag returns null without reading the value bytes.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Decodes the integer stored one byte past the flag.
            return (global::Wish.DamageType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// DamageTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for DamageType.
    /// </summary>
    public class DamageTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.DamageType>
    {

        public bool Equals(global::Wish.DamageType x, global::Wish.DamageType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.DamageType x)
        {
            // The integer form is used as the hash.
            return (int)x;
        }
    }
}

// HitTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for HitType.
    /// </summary>
    public class HitTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.HitType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Fixed size, matching the single four-byte write.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.HitType value)
        {
            // Stores the integer form of the value at offset.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.HitType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Four, consistent with GetLength.
            byteSize = 4;
            // No check that the integer names a defined HitType member.
            return (global::Wish.HitType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableHitTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable HitType: flag byte, then the four-byte value, five bytes in total.
    /// </summary>
    public class NullableHitTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.HitType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.HitType? value)
        {
            // Writes the presence flag.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // Puts the integer just after the flag.
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Ensures room for the whole slot even though only the flag was written.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.HitType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Five, whether or not a value follows.
            byteSize = 5;
            // Returns null when the flag is false.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads the integer after the flag and casts it to HitType.
            return (global::Wish.HitType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// HitTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for HitType.
    /// </summary>
    public class HitTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.HitType>
    {

        public bool Equals(global::Wish.HitType x, global::Wish.HitType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.HitType x)
        {
            // Hashes by the integer value, consistent with Equals.
            return (int)x;
        }
    }
}

// ForageCollectTypeFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for ForageCollectType.
    /// </summary>
    public class ForageCollectTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ForageCollectType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ForageCollectType value)
        {
            // Stores the integer form and returns the number of bytes written.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.ForageCollectType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Casts the stored integer back; undefined numbers pass through unchanged.
            return (global::Wish.ForageCollectType)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableForageCollectTypeFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable ForageCollectType in a fixed five-byte slot.
    /// </summary>
    public class NullableForageCollectTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ForageCollectType?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ForageCollectType? value)
        {
            // The flag is stored at the start of the slot.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Keeps the buffer large enough for the unused value bytes when there is no value.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.ForageCollectType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // The flag alone decides between null and reading the integer.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Reads from offset + 1, after the flag.
            return (global::Wish.ForageCollectType)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ForageCollectTypeEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for ForageCollectType.
    /// </summary>
    public class ForageCollectTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.ForageCollectType>
    {

        public bool Equals(global::Wish.ForageCollectType x, global::Wish.ForageCollectType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ForageCollectType x)
        {
            // The integer form serves as the hash.
            return (int)x;
        }
    }
}

// AnimationStateFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for AnimationState.
    /// </summary>
    public class AnimationStateFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.AnimationState>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.AnimationState value)
        {
            // Stores the state's integer form at offset.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.AnimationState Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Always four.
            byteSize = 4;
            // Any integer, including one with no named state, is returned as an AnimationState.
            return (global::Wish.AnimationState)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableAnimationStateFormatter

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable AnimationState: a flag byte plus four value bytes, five in total.
    /// </summary>
    public class NullableAnimationStateFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.AnimationState?>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.AnimationState? value)
        {
            // Writes whether a state is present.
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Grows the buffer to cover the reserved but unwritten value bytes.
                BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.AnimationState? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Five for null and non-null alike.
            byteSize = 5;
            // A false flag yields null.
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // Decodes the integer after the flag.
            return (global::Wish.AnimationState)BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// AnimationStateEqualityComparer

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Value-based equality for AnimationState.
    /// </summary>
    public class AnimationStateEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::Wish.AnimationState>
    {

        public bool Equals(global::Wish.AnimationState x, global::Wish.AnimationState y)
        {
            // Compares the underlying integers.
            return x == y;
        }

        public int GetHashCode(global::Wish.AnimationState x)
        {
            // The integer value is the hash.
            return (int)x;
        }
    }
}

// AIStateFormatter
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Four-byte integer encoding for AIState, matching the other plain enum formatters here.
    /// </summary>
    public class AIStateFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.AIState>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Fixed length, in step with the single WriteInt32 below.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.AIState value)
        {
            // Stores the state's integer form and returns the byte count written.
            return BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.AIState Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Set to four before the read, so the caller can advance past this field.
            byteSize = 4;
            // The stored integer is cast back to AIState without any range check.
            return (global::Wish.AIState)BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}
