/*
 * Gives ZeroFormatter fixed-size binary encodings for a set of enum types from the Wish namespace,
 * along with value comparers for them. A plain enum formatter stores the value, cast to int, as
 * four bytes at the given offset. Its nullable counterpart stores a one-byte presence flag
 * followed by that four-byte int, and always takes five bytes. Every Serialize works on the buffer
 * through the ref byte array and returns the bytes it used, and every Deserialize reports the same
 * fixed count through byteSize so the caller can move its offset forward. The comparers test
 * equality with == and hash by the int value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Wish;
using System.Runtime.CompilerServices;

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
        /// <summary>
        /// Encodes AIState? as a five-byte slot. Byte 0 holds the HasValue flag and bytes 1 to 4
        /// hold the value cast to int, so a null and a set value take the same room and the fields
        /// after it keep fixed positions.
        /// </summary>
        public class NullableAIStateFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.AIState>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// A non-null length tells ZeroFormatter the encoding has a fixed size. The 5 is the flag
        /// byte plus the four-byte int, and it must match what Serialize returns and what
        /// Deserialize reports.
        /// </summary>
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.AIState> value)
        {
            // The flag comes first so Deserialize can decide from one byte whether to read the
            // payload at all.
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The payload starts one byte past the flag. For example, at offset 10 the flag
                // sits in byte 10, the int fills bytes 11 to 14, and the next field begins at 15.
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // With no value only the flag was written, so the buffer is still grown to offset
                // + 5. That way it covers all five bytes the return value claims, even though the
                // payload bytes stay unwritten.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            // Both branches report five bytes, which matches GetLength.
            return 5;
        }

        /// <summary>
        /// The tracker argument is not used by this method.
        /// </summary>
        public override System.Nullable<global::Wish.AIState> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize is set before the flag is checked, so a null still moves the caller's
            // offset forward by the full five bytes.
            byteSize = 5;
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                // For a null the payload bytes are never read, so whatever they hold has no
                // effect.
                return default(System.Nullable<global::Wish.AIState>);
            }
            // Any int in the payload is cast back, including numbers that match no named member,
            // because C# enum casts do not check the value.
            return new System.Nullable<global::Wish.AIState>((global::Wish.AIState)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// Compares AIState values with == and hashes them by their int value, so equal values always
    /// give equal hash codes in dictionaries and sets.
    /// </summary>
    public class AIStateEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.AIState>
    {
        public bool Equals(global::Wish.AIState x, global::Wish.AIState y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.AIState x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Writes QuestRequirementEnum as its int value in four bytes at the offset. There is no
        /// flag, so a value here can never be absent.
        /// </summary>
        public class QuestRequirementEnumFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.QuestRequirementEnum> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // The fixed four-byte size is the width of the Int32 that Serialize writes.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.QuestRequirementEnum value)
        {
            // Returns the byte count that WriteInt32 reports. The bytes array is passed by ref so
            // the helper can hand back a larger array when it needs more room.
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.QuestRequirementEnum Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // The size is fixed, so it is set without looking at the data.
            byteSize = 4;
            // Reads the four bytes at offset and casts them straight to the enum, so unknown
            // numbers come through as unnamed enum values.
            return (global::Wish.QuestRequirementEnum)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Uses the same five-byte layout, a flag followed by an int, for QuestRequirementEnum?.
    /// </summary>
    public class NullableQuestRequirementEnumFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.QuestRequirementEnum>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.QuestRequirementEnum> value)
        {
            // HasValue is written as the first byte whether or not a value follows it.
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Reserves bytes offset+1 to offset+4 even though nothing is written there, which
                // keeps the slot at five bytes.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        /// <summary>
        /// Example: a false flag at offset 0 gives null with byteSize 5. A true flag followed by
        /// the int 3 gives the enum value 3, also with byteSize 5.
        /// </summary>
        public override System.Nullable<global::Wish.QuestRequirementEnum> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.QuestRequirementEnum>);
            }
            return new System.Nullable<global::Wish.QuestRequirementEnum>((global::Wish.QuestRequirementEnum)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// Equality and hashing for QuestRequirementEnum work on the raw value, so two values are equal
    /// exactly when their numbers match.
    /// </summary>
    public class QuestRequirementEnumEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.QuestRequirementEnum>
    {
        public bool Equals(global::Wish.QuestRequirementEnum x, global::Wish.QuestRequirementEnum y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.QuestRequirementEnum x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats QuestType as one Int32 per value: four bytes with no presence flag.
        /// </summary>
        public class QuestTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.QuestType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.QuestType value)
        {
            // There is no buffer check in this method; it relies on WriteInt32, which receives the
            // array by ref.
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.QuestType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The byte at offset and the three after it form the value, so the caller must make
            // sure all four exist.
            return (global::Wish.QuestType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats QuestType? in five bytes: a flag byte, then the Int32 payload.
    /// </summary>
    public class NullableQuestTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.QuestType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.QuestType> value)
        {
            // The presence flag is written before the branch, so it is present in both cases.
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // A null still takes five bytes; this reserves the payload area that stays
                // unwritten.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.QuestType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A false flag ends the read at once and skips the payload.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.QuestType>);
            }
            // The payload is read one byte past the flag, the same position Serialize wrote it to.
            return new System.Nullable<global::Wish.QuestType>((global::Wish.QuestType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The QuestType comparer hashes by the numeric value itself, so distinct values that fit in an
    /// int get distinct hash codes.
    /// </summary>
    public class QuestTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.QuestType>
    {
        public bool Equals(global::Wish.QuestType x, global::Wish.QuestType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.QuestType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats Button as a plain four-byte int.
        /// </summary>
        public class ButtonFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.Button> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.Button value)
        {
            // The int cast is what gets stored, and Deserialize reverses it with the matching
            // cast.
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.Button Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize always equals GetLength, so a caller can step over a Button field using
            // only the fixed size.
            byteSize = 4;
            return (global::Wish.Button)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Stores Button? in five bytes, so a null costs the same space as a set value.
    /// </summary>
    public class NullableButtonFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.Button>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.Button> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // Written only when a value exists; for a null these four bytes are left
                // unwritten.
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Growing the buffer to offset + 5 keeps the returned length correct when nothing
                // follows the flag.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.Button> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // The value is returned only when the flag byte reads true.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.Button>);
            }
            return new System.Nullable<global::Wish.Button>((global::Wish.Button)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The Button comparer uses == for equality and the int value as the hash.
    /// </summary>
    public class ButtonEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.Button>
    {
        public bool Equals(global::Wish.Button x, global::Wish.Button y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.Button x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// ButtonType is encoded the same way as Button: as a four-byte int with no flag.
        /// </summary>
        public class ButtonTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ButtonType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ButtonType value)
        {
            // For example, a value of 2 at offset 8 fills bytes 8 to 11 and returns the reported
            // byte count.
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ButtonType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::Wish.ButtonType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Stores ButtonType? in a five-byte slot: the flag at offset and the int at offset + 1.
    /// </summary>
    public class NullableButtonTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ButtonType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        /// <summary>
        /// Returns 5 for both null and non-null input, so callers never need to check which case
        /// was written.
        /// </summary>
        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ButtonType> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ButtonType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // Only the flag byte decides the result, and the payload is ignored when the flag is
            // false.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ButtonType>);
            }
            return new System.Nullable<global::Wish.ButtonType>((global::Wish.ButtonType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The ButtonType comparer's Equals and GetHashCode agree, because equal enum values cast to
    /// the same int.
    /// </summary>
    public class ButtonTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.ButtonType>
    {
        public bool Equals(global::Wish.ButtonType x, global::Wish.ButtonType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ButtonType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Writes and reads ProjectileType as a four-byte integer.
        /// </summary>
        public class ProjectileTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ProjectileType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ProjectileType value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ProjectileType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Performs no range check, so any stored int becomes a ProjectileType.
            return (global::Wish.ProjectileType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats ProjectileType? with the shared layout of one flag byte followed by four payload
    /// bytes.
    /// </summary>
    public class NullableProjectileTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ProjectileType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ProjectileType> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The value goes after the flag at offset + 1, never at offset itself.
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Keeps the capacity at offset + 5 in the null case, so the next write starts past
                // an existing region.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ProjectileType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // The flag is read at the same offset Serialize wrote it to.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ProjectileType>);
            }
            return new System.Nullable<global::Wish.ProjectileType>((global::Wish.ProjectileType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The ProjectileType comparer compares enum values directly rather than boxing them through
    /// object equality.
    /// </summary>
    public class ProjectileTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.ProjectileType>
    {
        public bool Equals(global::Wish.ProjectileType x, global::Wish.ProjectileType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ProjectileType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats ProfessionType as a four-byte int, reported through both GetLength and byteSize.
        /// </summary>
        public class ProfessionTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ProfessionType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ProfessionType value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ProfessionType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The read starts at offset itself; the non-nullable form has no flag to skip.
            return (global::Wish.ProfessionType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats ProfessionType? in a fixed five-byte slot, with the flag first.
    /// </summary>
    public class NullableProfessionTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ProfessionType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ProfessionType> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Null input writes only the flag, yet still ensures five bytes of room.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ProfessionType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A false flag returns default, which for a Nullable is null.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ProfessionType>);
            }
            return new System.Nullable<global::Wish.ProfessionType>((global::Wish.ProfessionType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The ProfessionType comparer hashes by the int value.
    /// </summary>
    public class ProfessionTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.ProfessionType>
    {
        public bool Equals(global::Wish.ProfessionType x, global::Wish.ProfessionType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ProfessionType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats InteractionType as its int value in four bytes.
        /// </summary>
        public class InteractionTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.InteractionType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.InteractionType value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.InteractionType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The four bytes at offset are turned straight back into an InteractionType.
            return (global::Wish.InteractionType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats InteractionType? as a flag byte and then the four-byte value.
    /// </summary>
    public class NullableInteractionTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.InteractionType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.InteractionType> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // The unwritten payload bytes keep whatever the buffer already held, since
                // Deserialize never reads them for a null.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.InteractionType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // Reads the one-byte flag to choose between null and a real value.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.InteractionType>);
            }
            return new System.Nullable<global::Wish.InteractionType>((global::Wish.InteractionType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The InteractionType comparer treats values as equal exactly when == holds.
    /// </summary>
    public class InteractionTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.InteractionType>
    {
        public bool Equals(global::Wish.InteractionType x, global::Wish.InteractionType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.InteractionType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats ItemType as its int value in four bytes.
        /// </summary>
        public class ItemTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ItemType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemType value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ItemType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Reads back the int written by Serialize and casts it to ItemType.
            return (global::Wish.ItemType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats ItemType? in five bytes: a flag, then the value when present.
    /// </summary>
    public class NullableItemTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ItemType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ItemType> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The int payload goes at offset + 1, right after the flag.
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ItemType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ItemType>);
            }
            // Wraps the decoded enum in a Nullable that has a value.
            return new System.Nullable<global::Wish.ItemType>((global::Wish.ItemType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The ItemType comparer uses == and the int value as the hash.
    /// </summary>
    public class ItemTypeEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.ItemType>
    {
        public bool Equals(global::Wish.ItemType x, global::Wish.ItemType y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ItemType x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats ItemQuality as a fixed four-byte int.
        /// </summary>
        public class ItemQualityFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ItemQuality> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ItemQuality value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ItemQuality Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // There is no flag, so the value begins at offset itself.
            return (global::Wish.ItemQuality)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats ItemQuality? with the five-byte flag-plus-int layout.
    /// </summary>
    public class NullableItemQualityFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ItemQuality>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ItemQuality> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Grows the buffer to cover the whole five-byte slot even when only the flag was
                // written.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ItemQuality> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A false flag yields null, and byteSize stays 5.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ItemQuality>);
            }
            return new System.Nullable<global::Wish.ItemQuality>((global::Wish.ItemQuality)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The ItemQuality comparer compares by value and hashes by the int form.
    /// </summary>
    public class ItemQualityEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.ItemQuality>
    {
        public bool Equals(global::Wish.ItemQuality x, global::Wish.ItemQuality y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.ItemQuality x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats MinecartRide as a four-byte int value.
        /// </summary>
        public class MinecartRideFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.MinecartRide> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.MinecartRide value)
        {
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.MinecartRide Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The bytes are cast back to MinecartRide without any check.
            return (global::Wish.MinecartRide)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats MinecartRide? in five bytes, a flag followed by the int.
    /// </summary>
    public class NullableMinecartRideFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.MinecartRide>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.MinecartRide> value)
        {
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // The payload area is reserved but left unwritten for a null.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.MinecartRide> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A true flag means bytes offset+1 to offset+4 hold the value.
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.MinecartRide>);
            }
            return new System.Nullable<global::Wish.MinecartRide>((global::Wish.MinecartRide)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
    /// <summary>
    /// The MinecartRide comparer uses == and the int cast.
    /// </summary>
    public class MinecartRideEqualityComparer : System.Collections.Generic.IEqualityComparer<global::Wish.MinecartRide>
    {
        public bool Equals(global::Wish.MinecartRide x, global::Wish.MinecartRide y)
        {
            return x == y;
        }

        public int GetHashCode(global::Wish.MinecartRide x)
        {
            return (int)x;
        }
    }
        /// <summary>
        /// Formats ArmorType as its int value in four bytes.
        /// </summary>
        public class ArmorTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.ArmorType> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.ArmorType value)
        {
            // Returns the count that WriteInt32 reports for the four-byte value.
            return ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, ((int)value));
        }

        public override global::Wish.ArmorType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Reads four bytes at offset and casts them to ArmorType.
            return (global::Wish.ArmorType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
    /// <summary>
    /// Formats ArmorType? with one flag byte and four value bytes, five in all.
    /// </summary>
    public class NullableArmorTypeFormatter<TTypeResolver> : ZeroFormatter.Formatters.Formatter<TTypeResolver, System.Nullable<global::Wish.ArmorType>> where TTypeResolver : ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, System.Nullable<global::Wish.ArmorType> value)
        {
            // The flag is written first so the reader can tell null apart from the value 0.
            ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, ((int)value.Value));
            }
            else
            {
                // Reserves the full five bytes in the null case.
                ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override System.Nullable<global::Wish.ArmorType> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // byteSize stays 5 for both null and set values.
            byteSize = 5;
            if (!ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return default(System.Nullable<global::Wish.ArmorType>);
            }
            // Reads the value at offset + 1, right after the flag.
            return new System.Nullable<global::Wish.ArmorType>((global::Wish.ArmorType)ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1));
        }
    }
}
