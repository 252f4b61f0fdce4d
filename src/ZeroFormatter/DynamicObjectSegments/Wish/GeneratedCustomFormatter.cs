/*
 * Converts the game's enum values to and from fixed-size binary slots for ZeroFormatter, and
 * supplies equality comparers keyed on each enum's integer value. Each plain enum formatter stores
 * the value as a 4-byte Int32. Each nullable formatter stores a 1-byte presence flag followed by
 * that Int32, taking 5 bytes whether or not a value is present. GetLength reports that fixed size
 * so surrounding fields sit at known offsets, and Serialize and Deserialize use the same offsets,
 * so a value written at offset n is read back from n. The buffer is passed by ref so a write that
 * grows it can hand back a new array.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using ZeroFormatter;
using ZeroFormatter.Formatters;

// ArmorType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Compares ArmorType values by plain enum equality and hashes them by their underlying
    /// integer, so dictionaries and sets keyed on ArmorType work without the generic default
    /// comparer.
    /// </summary>
    public class ArmorTypeEqualityComparer : IEqualityComparer<global::Wish.ArmorType>
    {
        /// <summary>
        /// Two values are equal exactly when their numeric values match, so two differently named
        /// members that share a number count as equal.
        /// </summary>
        public bool Equals(global::Wish.ArmorType x, global::Wish.ArmorType y)
        {
            return x == y;
        }

        /// <summary>
        /// Uses the numeric value itself as the hash, so a member numbered 3 hashes to 3; members
        /// with distinct numbers never collide.
        /// </summary>
        public int GetHashCode(global::Wish.ArmorType x)
        {
            return (int)x;
        }
    }
}

// HatType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes a HatType as its integer value in four bytes and reads it back the same way;
    /// TTypeResolver only satisfies the Formatter base type's constraint and is not used in the
    /// bodies.
    /// </summary>
    public class HatTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.HatType>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// A non-null length tells the serializer that every HatType takes exactly 4 bytes, so the
        /// fields after it can be placed at fixed offsets without measuring each value.
        /// </summary>
        public override int? GetLength()
        {
            return 4;
        }

        /// <summary>
        /// Casts the enum to int and passes on the byte count WriteInt32 reports, which the caller
        /// adds to its running offset; the ref buffer may come back as a larger array.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.HatType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Reads the Int32 at offset and casts it back without validation, so a stored number that
        /// matches no declared HatType member still comes back as that raw enum value.
        /// </summary>
        public override global::Wish.HatType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Must match GetLength and the width Serialize writes; if these disagreed, the caller
            // would start the next field at the wrong offset.
            byteSize = 4;
            return (global::Wish.HatType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableHatType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Stores a HatType? as a presence flag byte followed by the 4-byte value, giving a fixed
    /// 5-byte slot so nullable fields keep a constant size.
    /// </summary>
    public class NullableHatTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.HatType?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// Always 5, one flag byte plus four value bytes, even for null, so the layout does not
        /// depend on whether a value is present.
        /// </summary>
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Example: HatType value 2 at offset 10 writes true at byte 10 and the Int32 2 at bytes 11
        /// to 14, returning 5 so the next field starts at 15.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.HatType? value)
        {
            // The flag goes first so Deserialize can decide from one byte whether the following
            // four bytes mean anything.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                // The value starts one byte after the flag, the same offset + 1 that Deserialize
                // reads from.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // For null, no value bytes are written, but the buffer is still grown to cover the
                // whole 5-byte slot so the fixed length returned below refers to real space in the
                // array.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Returned in both branches, so a null and a present value advance the caller's offset
            // by the same amount.
            return 5;
        }

        /// <summary>
        /// Reads the flag at offset and only then the Int32 at offset + 1; for null, the four value
        /// bytes are skipped whatever they contain.
        /// </summary>
        public override global::Wish.HatType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Set before the flag check because the null branch returns early and the out
            // parameter must be assigned on every path; the value is 5 in both cases.
            byteSize = 5;

            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            // As with the plain formatter, the cast does not check that the number is a declared
            // HatType member.
            return (global::Wish.HatType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// HatType EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Equality and hashing for HatType by numeric value, matching the integer form the formatters
    /// above store.
    /// </summary>
    public class HatTypeEqualityComparer : IEqualityComparer<global::Wish.HatType>
    {
        public bool Equals(global::Wish.HatType x, global::Wish.HatType y)
        {
            return x == y;
        }

        /// <summary>
        /// The hash is the same integer the formatter writes, so equal values always share a hash.
        /// </summary>
        public int GetHashCode(global::Wish.HatType x)
        {
            return (int)x;
        }
    }
}

// ClothingLayer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Fixed 4-byte Int32 encoding for ClothingLayer, identical in layout to the other plain enum
    /// formatters here.
    /// </summary>
    public class ClothingLayerFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ClothingLayer>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        /// <summary>
        /// Serialize and Deserialize both use the bytes from offset to offset + 3, so a round trip
        /// returns the same numeric value.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ClothingLayer value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.ClothingLayer Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Any stored Int32, including one no member uses, casts back to a ClothingLayer
            // without error.
            return (global::Wish.ClothingLayer)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableClothingLayer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// 5-byte encoding for ClothingLayer?: flag at offset, value at offset + 1 to offset + 4.
    /// </summary>
    public class NullableClothingLayerFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ClothingLayer?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Example: null at offset 0 writes false at byte 0, makes sure the buffer covers bytes 1
        /// to 4 without writing them, and returns 5.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ClothingLayer? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Keeps the buffer long enough for the full slot even though only the flag was
                // written.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        /// <summary>
        /// A false flag yields null without touching the value bytes; a true flag reads the Int32
        /// that follows.
        /// </summary>
        public override global::Wish.ClothingLayer? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.ClothingLayer)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ClothingLayer EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Compares ClothingLayer values by ==; the hash is the raw integer value.
    /// </summary>
    public class ClothingLayerEqualityComparer : IEqualityComparer<global::Wish.ClothingLayer>
    {
        public bool Equals(global::Wish.ClothingLayer x, global::Wish.ClothingLayer y)
        {
            return x == y;
        }

        /// <summary>
        /// Consistent with Equals: equal enum values have equal numbers and so equal hashes.
        /// </summary>
        public int GetHashCode(global::Wish.ClothingLayer x)
        {
            return (int)x;
        }
    }
}

// ClothingColor
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// ClothingColor is stored as its integer value in exactly four bytes.
    /// </summary>
    public class ClothingColorFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ClothingColor>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        /// <summary>
        /// The int cast carries the enum's numeric value; member names are never written, so
        /// renaming a member keeps old data readable but renumbering one changes what it reads back
        /// as.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ClothingColor value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// byteSize is fixed at 4 regardless of the stored number.
        /// </summary>
        public override global::Wish.ClothingColor Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.ClothingColor)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableClothingColor
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable ClothingColor uses the same flag-then-value layout and 5-byte size as the other
    /// nullable formatters.
    /// </summary>
    public class NullableClothingColorFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ClothingColor?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ClothingColor? value)
        {
            // The flag is written for both null and present values, so byte offset always holds a
            // valid boolean after this call.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Only reached for null; grows the buffer to cover the unwritten value bytes.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.ClothingColor? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Assigned up front so the early null return still reports the full 5-byte slot.
            byteSize = 5;

            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.ClothingColor)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ClothingColor EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Numeric equality and hashing for ClothingColor.
    /// </summary>
    public class ClothingColorEqualityComparer : IEqualityComparer<global::Wish.ClothingColor>
    {
        public bool Equals(global::Wish.ClothingColor x, global::Wish.ClothingColor y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ClothingColor x)
        {
            return (int)x;
        }
    }
}

// ItemCategory
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes an ItemCategory as an Int32 of four bytes.
    /// </summary>
    public class ItemCategoryFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemCategory>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Fixed size lets a containing object compute this field's position ahead of time.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemCategory value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Reads four bytes at offset; the byte count does not depend on the content.
        /// </summary>
        public override global::Wish.ItemCategory Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.ItemCategory)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableItemCategory
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// ItemCategory? occupies 5 bytes: one boolean flag and a 4-byte value slot.
    /// </summary>
    public class NullableItemCategoryFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemCategory?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Example: ItemCategory value 5 at offset 20 writes true at 20 and 5 at 21 to 24; a null
        /// at offset 20 writes only false at 20.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemCategory? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Ensures the value bytes are inside the buffer for the null case too, keeping
                // both cases the same size.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.ItemCategory? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // The flag alone decides null; when it is false the returned value is null even if the
            // following bytes are non-zero.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.ItemCategory)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ItemCategory EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Equality and hash for ItemCategory, both taken from the enum's integer value.
    /// </summary>
    public class ItemCategoryEqualityComparer : IEqualityComparer<global::Wish.ItemCategory>
    {
        public bool Equals(global::Wish.ItemCategory x, global::Wish.ItemCategory y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ItemCategory x)
        {
            return (int)x;
        }
    }
}

// ItemRarity
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// ItemRarity is stored as a 4-byte Int32 of its numeric value.
    /// </summary>
    public class ItemRarityFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemRarity>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        /// <summary>
        /// Returns the write count from WriteInt32 so the caller advances its offset by exactly
        /// that many bytes.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemRarity value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::Wish.ItemRarity Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // No range check: the raw number becomes an ItemRarity as is.
            return (global::Wish.ItemRarity)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableItemRarity
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Flag-plus-value encoding for ItemRarity?, always 5 bytes.
    /// </summary>
    public class NullableItemRarityFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.ItemRarity?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemRarity? value)
        {
            // Writing the flag first leaves the value, if present, at a fixed position one byte
            // later.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // For null, reserves the value area instead of writing it, so the reported length
                // stays 5.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.ItemRarity? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // Null is decided by the flag byte only.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.ItemRarity)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// ItemRarity EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Compares ItemRarity by value; hashing by the integer keeps equal values in the same hash
    /// bucket.
    /// </summary>
    public class ItemRarityEqualityComparer : IEqualityComparer<global::Wish.ItemRarity>
    {
        public bool Equals(global::Wish.ItemRarity x, global::Wish.ItemRarity y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ItemRarity x)
        {
            return (int)x;
        }
    }
}

// StatIncrease
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// StatIncrease is written as its integer value in four bytes.
    /// </summary>
    public class StatIncreaseFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.StatIncrease>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.StatIncrease value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Reads the four bytes at offset and casts them straight to StatIncrease.
        /// </summary>
        public override global::Wish.StatIncrease Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.StatIncrease)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableStatIncrease
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// StatIncrease? uses the 5-byte flag-and-value layout.
    /// </summary>
    public class NullableStatIncreaseFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.StatIncrease?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Returns 5 for both null and non-null, matching GetLength.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.StatIncrease? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // The null branch writes no value bytes but still grows the buffer to the full
                // slot.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.StatIncrease? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // A false flag means null; the value bytes at offset + 1 are read only when the flag
            // is true.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.StatIncrease)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// StatIncrease EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Numeric equality and hashing for StatIncrease values.
    /// </summary>
    public class StatIncreaseEqualityComparer : IEqualityComparer<global::Wish.StatIncrease>
    {
        public bool Equals(global::Wish.StatIncrease x, global::Wish.StatIncrease y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.StatIncrease x)
        {
            return (int)x;
        }
    }
}

// WeaponType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// WeaponType is stored as a 4-byte integer.
    /// </summary>
    public class WeaponTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WeaponType>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WeaponType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Fixed 4-byte read; unknown numbers come back as raw WeaponType values.
        /// </summary>
        public override global::Wish.WeaponType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.WeaponType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableWeaponType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// WeaponType? takes a flag byte and a 4-byte value, 5 bytes in all.
    /// </summary>
    public class NullableWeaponTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WeaponType?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Example: WeaponType value 1 at offset 8 writes true at 8 and 1 at 9 to 12, returning 5.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WeaponType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Keeps the slot's full 5 bytes in the buffer when no value is written.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.WeaponType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // Null if the flag byte is false; otherwise the Int32 at offset + 1 is returned.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.WeaponType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// WeaponType EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Equality and hashing for WeaponType by its numeric value.
    /// </summary>
    public class WeaponTypeEqualityComparer : IEqualityComparer<global::Wish.WeaponType>
    {
        public bool Equals(global::Wish.WeaponType x, global::Wish.WeaponType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.WeaponType x)
        {
            return (int)x;
        }
    }
}

// WeaponHold
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// WeaponHold is encoded as a 4-byte Int32.
    /// </summary>
    public class WeaponHoldFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WeaponHold>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        /// <summary>
        /// The enum is written through its int value, so data stays tied to member numbers, not
        /// names.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WeaponHold value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// byteSize 4 matches both GetLength and the bytes Serialize wrote.
        /// </summary>
        public override global::Wish.WeaponHold Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.WeaponHold)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableWeaponHold
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Nullable WeaponHold in a fixed 5-byte slot: flag then value.
    /// </summary>
    public class NullableWeaponHoldFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.WeaponHold?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WeaponHold? value)
        {
            // The flag records presence so Deserialize can tell null from a stored zero, which
            // would otherwise look the same in the value bytes.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null case: ensures the unwritten value bytes still lie inside the buffer.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.WeaponHold? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // The flag is checked before the value is read.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.WeaponHold)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// WeaponHold EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Compares and hashes WeaponHold by its integer value.
    /// </summary>
    public class WeaponHoldEqualityComparer : IEqualityComparer<global::Wish.WeaponHold>
    {
        public bool Equals(global::Wish.WeaponHold x, global::Wish.WeaponHold y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.WeaponHold x)
        {
            return (int)x;
        }
    }
}

// SwingAnimation
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// SwingAnimation is stored in four bytes as its numeric value.
    /// </summary>
    public class SwingAnimationFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.SwingAnimation>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SwingAnimation value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Four bytes are consumed on every read, whatever value they hold.
        /// </summary>
        public override global::Wish.SwingAnimation Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.SwingAnimation)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableSwingAnimation
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// SwingAnimation? in the shared 5-byte layout: boolean flag, then the Int32.
    /// </summary>
    public class NullableSwingAnimationFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.SwingAnimation?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Both branches return 5, so a following field always starts 5 bytes past offset.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.SwingAnimation? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // For null, grows the buffer to the full slot without writing a value.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.SwingAnimation? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // Returns null when the flag is false, leaving the value bytes unread.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.SwingAnimation)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// SwingAnimation EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// SwingAnimation equality by ==, with the integer value as hash.
    /// </summary>
    public class SwingAnimationEqualityComparer : IEqualityComparer<global::Wish.SwingAnimation>
    {
        public bool Equals(global::Wish.SwingAnimation x, global::Wish.SwingAnimation y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.SwingAnimation x)
        {
            return (int)x;
        }
    }
}

// FarmType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// FarmType is encoded as a 4-byte integer.
    /// </summary>
    public class FarmTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.FarmType>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FarmType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Casts the stored Int32 back to FarmType with no check against declared members.
        /// </summary>
        public override global::Wish.FarmType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.FarmType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullableFarmType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// FarmType? uses a flag byte plus a 4-byte value, 5 bytes in total.
    /// </summary>
    public class NullableFarmTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.FarmType?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Example: null at offset 4 writes false at byte 4, reaches bytes 5 to 8 only through the
        /// capacity check, and returns 5.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, global::Wish.FarmType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.FarmType? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // The flag decides between null and reading the value at offset + 1.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.FarmType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// FarmType EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Numeric equality and hashing for FarmType.
    /// </summary>
    public class FarmTypeEqualityComparer : IEqualityComparer<global::Wish.FarmType>
    {
        public bool Equals(global::Wish.FarmType x, global::Wish.FarmType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.FarmType x)
        {
            return (int)x;
        }
    }
}

// Pickup_BounceAnimation
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Formatter for the nested enum Wish.Pickup.BounceAnimation; the class name uses an underscore
    /// where the type path has a dot. It stores the value as four bytes.
    /// </summary>
    public class Pickup_BounceAnimationFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.Pickup.BounceAnimation>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.Pickup.BounceAnimation value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Reads the four bytes at offset as the enum's numeric value.
        /// </summary>
        public override global::Wish.Pickup.BounceAnimation Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.Pickup.BounceAnimation)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}

// NullablePickup.BounceAnimation
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Pickup.BounceAnimation? stored as flag and value in 5 bytes, the same layout as the other
    /// nullable formatters.
    /// </summary>
    public class NullablePickup_BounceAnimationFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.Pickup.BounceAnimation?>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.Pickup.BounceAnimation? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if (value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Makes sure the buffer spans the 5-byte slot even when only the false flag is
                // written.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::Wish.Pickup.BounceAnimation? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;

            // A false flag returns null; otherwise the value is read one byte past the flag.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }

            return (global::Wish.Pickup.BounceAnimation)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }
}

// Pickup_BounceAnimation EqualityComparer
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Equality and hash for the nested BounceAnimation enum, both by its integer value.
    /// </summary>
    public class Pickup_BounceAnimationEqualityComparer : IEqualityComparer<global::Wish.Pickup.BounceAnimation>
    {
        public bool Equals(global::Wish.Pickup.BounceAnimation x, global::Wish.Pickup.BounceAnimation y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.Pickup.BounceAnimation x)
        {
            return (int)x;
        }
    }
}

// BulletinBoardType
namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// BulletinBoardType is written as a 4-byte Int32 and read back from the same four bytes.
    /// </summary>
    public class BulletinBoardTypeFormatter<TTypeResolver> : Formatter<TTypeResolver, global::Wish.BulletinBoardType>
        where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.BulletinBoardType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        /// <summary>
        /// Always reports 4 consumed bytes; the cast back to BulletinBoardType accepts any stored
        /// number.
        /// </summary>
        public override global::Wish.BulletinBoardType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.BulletinBoardType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}
