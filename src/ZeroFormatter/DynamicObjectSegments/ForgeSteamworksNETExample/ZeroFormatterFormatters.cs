/*
 * Fixed-size formatters for six enum types, a nullable variant of each of them except AvatarSize,
 * and equality comparers for all six store each enum as its int value. Nullable formats add a
 * one-byte presence flag before that int. For LightningSpellData and RecordPlayerData, a formatter
 * writes an object with a header and an offset table, then reads it back as an object segment: a
 * subclass that reads its fields from the original byte window on demand. A dirty tracker records
 * edits, so an unedited segment can be copied back byte for byte instead of being rebuilt field by
 * field.
 */
#pragma warning disable 219
#pragma warning disable 168

namespace ZeroFormatter.DynamicObjectSegments.ForgeSteamworksNETExample
{
    /// <summary>
    /// Writes a nullable AvatarSize as one flag byte followed by a four-byte int, so null and
    /// non-null values take the same five bytes.
    /// </summary>
    public class NullableAvatarSizeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::ForgeSteamworksNETExample.AvatarSize>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        /// <summary>
        /// The fixed length of 5 is the flag byte plus the four-byte int, and it matches what
        /// Serialize returns and what Deserialize reports.
        /// </summary>
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::ForgeSteamworksNETExample.AvatarSize> value)
        {
            // The flag is written at offset in both branches, so a reader always finds the
            // presence byte first.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                // The value goes after the flag at offset + 1 and is stored through an int cast of
                // the enum.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // A null value still reserves the full slot: with offset 10 the flag sits at byte
                // 10 and the buffer is grown to reach 15, keeping the size equal to GetLength.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::ForgeSteamworksNETExample.AvatarSize> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // The size is set before the flag check, so a caller moves ahead 5 bytes whether the
            // result is null or not.
            byteSize = 5;
            // A false flag gives null, and the four bytes after it are never read.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            return (global::ForgeSteamworksNETExample.AvatarSize)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Compares AvatarSize values directly and hashes them by their numeric value, so equal values
    /// always hash alike.
    /// </summary>
    public class AvatarSizeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::ForgeSteamworksNETExample.AvatarSize>
    {
        public bool Equals(global::ForgeSteamworksNETExample.AvatarSize x, global::ForgeSteamworksNETExample.AvatarSize y)
        {
            return x == y;
        }

        public int GetHashCode(global::ForgeSteamworksNETExample.AvatarSize x)
        {
            // The hash is just the underlying number; a member with value 3 hashes to 3.
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.BeardedManStudios.SimpleJSON
{
    /// <summary>
    /// Stores a JSONBinaryTag as a plain four-byte int with no null marker, because an enum value
    /// can never be null.
    /// </summary>
    public class JSONBinaryTagFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::BeardedManStudios.SimpleJSON.JSONBinaryTag>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // A length of 4 tells callers that every value takes exactly four bytes.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::BeardedManStudios.SimpleJSON.JSONBinaryTag value)
        {
            // The byte count returned by WriteInt32 is passed straight back to the caller as the
            // size written.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::BeardedManStudios.SimpleJSON.JSONBinaryTag Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // The size is reported as 4 without being read from the data, which matches the fixed
            // length above.
            byteSize = 4;
            // Any stored int is cast back, including a number that names no member of the enum.
            return (global::BeardedManStudios.SimpleJSON.JSONBinaryTag)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Uses the same five-byte flag-plus-int layout as the nullable AvatarSize formatter, applied
    /// to JSONBinaryTag.
    /// </summary>
    public class NullableJSONBinaryTagFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::BeardedManStudios.SimpleJSON.JSONBinaryTag>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::BeardedManStudios.SimpleJSON.JSONBinaryTag> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // The buffer is still grown to offset + 5 for null, so the next value begins at
                // the same place it would after a non-null one.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::BeardedManStudios.SimpleJSON.JSONBinaryTag> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // Only the flag decides the result; a zero flag returns null regardless of the four
            // bytes that follow.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            return (global::BeardedManStudios.SimpleJSON.JSONBinaryTag)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Equality by value and hashing by the underlying int for JSONBinaryTag keys.
    /// </summary>
    public class JSONBinaryTagEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::BeardedManStudios.SimpleJSON.JSONBinaryTag>
    {
        public bool Equals(global::BeardedManStudios.SimpleJSON.JSONBinaryTag x, global::BeardedManStudios.SimpleJSON.JSONBinaryTag y)
        {
            return x == y;
        }

        public int GetHashCode(global::BeardedManStudios.SimpleJSON.JSONBinaryTag x)
        {
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.BeardedManStudios.Forge.Networking
{
    /// <summary>
    /// Writes the Receivers enum as its int value in four bytes.
    /// </summary>
    public class ReceiversFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::BeardedManStudios.Forge.Networking.Receivers>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::BeardedManStudios.Forge.Networking.Receivers value)
        {
            // The enum is cast to int before writing, so the stored form is its numeric value
            // only.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::BeardedManStudios.Forge.Networking.Receivers Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The int at offset is cast back to Receivers with no range check.
            return (global::BeardedManStudios.Forge.Networking.Receivers)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable Receivers uses the flag byte at offset and the int at offset + 1, five bytes in
    /// all.
    /// </summary>
    public class NullableReceiversFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Receivers>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Receivers> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // For null, only capacity is ensured; the four value bytes are left as they
                // already were in the buffer.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::BeardedManStudios.Forge.Networking.Receivers> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // Five bytes are consumed in both cases, matching the fixed length.
            byteSize = 5;
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            return (global::BeardedManStudios.Forge.Networking.Receivers)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// The hash of a Receivers value is its numeric value, which keeps it consistent with the ==
    /// test.
    /// </summary>
    public class ReceiversEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::BeardedManStudios.Forge.Networking.Receivers>
    {
        public bool Equals(global::BeardedManStudios.Forge.Networking.Receivers x, global::BeardedManStudios.Forge.Networking.Receivers y)
        {
            return x == y;
        }

        public int GetHashCode(global::BeardedManStudios.Forge.Networking.Receivers x)
        {
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.BeardedManStudios.Forge.Networking.Unity
{
    /// <summary>
    /// Writes the nested UpdateType enum as a four-byte int.
    /// </summary>
    public class MainThreadManager_UpdateTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType value)
        {
            // The numeric value of UpdateType is written at offset, and the returned count is the
            // size.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The value is read back from the same offset with a four-byte size reported.
            return (global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable UpdateType follows the shared layout: presence flag first, then the int at offset +
    /// 1.
    /// </summary>
    public class NullableMainThreadManager_UpdateTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // The slot is padded out to five bytes even when no value is present.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A stored false flag gives null without touching the following int.
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            return (global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Gives UpdateType value-based equality, with the enum's number used as its hash.
    /// </summary>
    public class MainThreadManager_UpdateTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType>
    {
        public bool Equals(global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType x, global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType y)
        {
            return x == y;
        }

        public int GetHashCode(global::BeardedManStudios.Forge.Networking.Unity.MainThreadManager.UpdateType x)
        {
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.BeardedManStudios.Forge.Networking.Unity.Modules
{
    /// <summary>
    /// Writes the nested VOIP Quality enum as four bytes holding its int value.
    /// </summary>
    public class VOIP_QualityFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality value)
        {
            // The enum's number is written, so renaming members keeps stored data readable while
            // renumbering them does not.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Reading casts the stored int straight back to Quality.
            return (global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable Quality adds a leading presence byte, giving a fixed five-byte form.
    /// </summary>
    public class NullableVOIP_QualityFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // The null branch writes no value, but still makes sure the buffer covers the
                // whole five-byte slot.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // The value is taken from offset + 1, just past the flag byte.
            return (global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Compares Quality values with == and uses the numeric value as the hash.
    /// </summary>
    public class VOIP_QualityEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality>
    {
        public bool Equals(global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality x, global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality y)
        {
            return x == y;
        }

        public int GetHashCode(global::BeardedManStudios.Forge.Networking.Unity.Modules.VOIP.Quality x)
        {
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.BeardedManStudios.Forge.Logging
{
    /// <summary>
    /// Writes the nested Logtype enum as a four-byte int.
    /// </summary>
    public class BMSLog_LogtypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::BeardedManStudios.Forge.Logging.BMSLog.Logtype>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::BeardedManStudios.Forge.Logging.BMSLog.Logtype value)
        {
            // The enum is stored as its int value at offset.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::BeardedManStudios.Forge.Logging.BMSLog.Logtype Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // The four bytes at offset are read and cast back to Logtype.
            return (global::BeardedManStudios.Forge.Logging.BMSLog.Logtype)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable Logtype uses the same five-byte flag-plus-int layout as the other nullable enum
    /// formatters here.
    /// </summary>
    public class NullableBMSLog_LogtypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::System.Nullable<global::BeardedManStudios.Forge.Logging.BMSLog.Logtype>>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::System.Nullable<global::BeardedManStudios.Forge.Logging.BMSLog.Logtype> value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value.Value);
            }
            else
            {
                // Null still takes five bytes, so fixed-size slots stay aligned in any containing
                // layout.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }
            return 5;
        }

        public override global::System.Nullable<global::BeardedManStudios.Forge.Logging.BMSLog.Logtype> Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if (!global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                return null;
            }
            // A set flag leads to reading the int one byte past offset.
            return (global::BeardedManStudios.Forge.Logging.BMSLog.Logtype)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Value equality for Logtype, hashed by its underlying number.
    /// </summary>
    public class BMSLog_LogtypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::BeardedManStudios.Forge.Logging.BMSLog.Logtype>
    {
        public bool Equals(global::BeardedManStudios.Forge.Logging.BMSLog.Logtype x, global::BeardedManStudios.Forge.Logging.BMSLog.Logtype y)
        {
            return x == y;
        }

        public int GetHashCode(global::BeardedManStudios.Forge.Logging.BMSLog.Logtype x)
        {
            return (int)x;
        }
    }

}

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Writes LightningSpellData as a variable-length object with a header, an offset table and two
    /// SerializedVector3 fields, or as a four-byte -1 for null.
    /// </summary>
    public class LightningSpell_LightningSpellDataFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.LightningSpell.LightningSpellData>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            // Null means the size is not fixed, so callers must use the size returned by Serialize
            // and Deserialize.
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.LightningSpell.LightningSpellData value)
        {
            {
                // A value that is already an object segment serializes itself, which lets an
                // unedited segment copy its original bytes.
                var formattable = value as global::ZeroFormatter.Segments.IZeroFormatterSegment;
                if (formattable != null)
                {
                    return formattable.Serialize(ref bytes, offset);
                }
            }
            if (value == null)
            {
                // -1 is written in the size slot as the null marker, and only those four bytes are
                // used.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var __startOffset = offset;
            // The header is 8 bytes plus 4 per field index from 0 to 1: 8 + 4 * 2 = 16 bytes, so
            // field data starts 16 bytes past the start.
            offset += (8 + 4 * (1 + 1));
            // Field index 0 is to; offset moves forward by the bytes written for it, so the next
            // field follows directly.
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.SerializedVector3>(ref bytes, __startOffset, offset, 0, value.to);
            // Field index 1 is from; these indexes must match the ones the segment constructor
            // passes to GetSegment.
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, global::Wish.SerializedVector3>(ref bytes, __startOffset, offset, 1, value.from);
            // The total size and the last index, 1, are written into the header, and the object's
            // full byte length is returned.
            return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, __startOffset, offset, 1);
        }

        public override global::Wish.LightningSpell.LightningSpellData Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // The first int of the object is either its total size or the -1 null marker.
            byteSize = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                // A null object takes up only the four marker bytes.
                byteSize = 4;
                return null;
            }
            // The result wraps the same byte array without copying it, so its fields are read from
            // those bytes when they are first accessed.
            return new LightningSpell_LightningSpellDataObjectSegment<TTypeResolver>(tracker, new global::System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A LightningSpellData whose to and from are served from the serialized bytes, with edits
    /// recorded in a dirty tracker.
    /// </summary>
    public class LightningSpell_LightningSpellDataObjectSegment<TTypeResolver> : global::Wish.LightningSpell.LightningSpellData, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The window spans the whole object, header included, starting at its size int.
        /// </summary>
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        /// <summary>
        /// The last field index recorded in the stored header, read once in the constructor.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Set by CreateExtraFixedBytes from the stored last index; when it is not null, Serialize
        /// always rebuilds the object.
        /// </summary>
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// Both entries are zero because neither field is read from a fixed-size slot; both go
        /// through cache segments.
        /// </summary>
        static readonly int[] __elementSizes = new int[2];

        /// <summary>
        /// Holds to as a cache segment built over the bytes at field index 0 and sharing this
        /// object's tracker.
        /// </summary>
        private global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector3> _to;
        public override global::Wish.SerializedVector3 to
        {
            get
            {
                return _to.Value;
            }
            set
            {
                // Setting goes through the cache segment, which was built with this object's
                // tracker.
                _to.Value = value;
            }
        }
        /// <summary>
        /// Holds from as a cache segment over field index 1.
        /// </summary>
        private global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector3> _from;
        public override global::Wish.SerializedVector3 from
        {
            get
            {
                return _from.Value;
            }
            set
            {
                _from.Value = value;
            }
        }

        public LightningSpell_LightningSpellDataObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // A child of the given tracker is created and kept, so edits to this object are
            // tracked under it.
            __tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The last index is the second header int, four bytes after the size.
            __binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // The stored last index is compared with this type's last index, 1, using the element
            // sizes.
            __extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);
            // The cache segments are built here with the tracker, so reading a field later needs
            // no further header parsing.
            this._to = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector3>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
            this._from = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector3>(__tracker, global::ZeroFormatter.Segments.ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
        }

        /// <summary>
        /// A direct copy is allowed only while the tracker reports no edits.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }

        public global::System.ArraySegment<byte> GetBufferReference()
        {
            // Returns the original window itself, not a copy of it.
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // The object is rebuilt when extra fixed bytes exist or anything was edited; otherwise
            // the stored bytes are reused.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var __startOffset = offset;
                // The same 16-byte header is reserved as in the formatter, with field data written
                // after it.
                offset += (8 + 4 * (1 + 1));
                // The cache segment is passed by ref so the helper works on the field itself
                // rather than on a copy.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.SerializedVector3>(ref targetBytes, __startOffset, offset, 0, ref this._to);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.SerializedVector3>(ref targetBytes, __startOffset, offset, 1, ref this._from);
                // The header is finished with the last index 1, and the new total size is
                // returned.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 1);
            }
            else
            {
                // The fast path copies the original bytes to targetBytes at offset without
                // decoding the fields.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }

    /// <summary>
    /// Writes RecordPlayerData as an object with a 16-byte header and two fixed-size fields, or -1
    /// for null.
    /// </summary>
    public class RecordPlayerDataFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.RecordPlayerData>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.RecordPlayerData value)
        {
            {
                var formattable = value as global::ZeroFormatter.Segments.IZeroFormatterSegment;
                if (formattable != null)
                {
                    // A segment produced by Deserialize serializes itself and may copy its bytes
                    // directly.
                    return formattable.Serialize(ref bytes, offset);
                }
            }
            if (value == null)
            {
                // The four-byte -1 marks a null object, matching the check in Deserialize.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            var __startOffset = offset;
            // The 16-byte header for field indexes 0 and 1 is reserved before the fields are
            // written.
            offset += (8 + 4 * (1 + 1));
            // on is field index 0 and, as a bool, takes one byte, at byte 16 of the object.
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, bool>(ref bytes, __startOffset, offset, 0, value.on);
            // recordID is field index 1, four bytes at bytes 17 to 20, which gives a total of 21.
            offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, __startOffset, offset, 1, value.recordID);
            // The header is filled in, and the total size, 21 bytes in this layout, is returned.
            return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref bytes, __startOffset, offset, 1);
        }

        public override global::Wish.RecordPlayerData Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // The leading int holds the object's size, or -1 for null.
            byteSize = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            // Returns a segment that reads on and recordID from the bytes when they are accessed.
            return new RecordPlayerDataObjectSegment<TTypeResolver>(tracker, new global::System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }

    /// <summary>
    /// A RecordPlayerData whose on and recordID are read from and written to fixed-size slots in
    /// the serialized bytes.
    /// </summary>
    public class RecordPlayerDataObjectSegment<TTypeResolver> : global::Wish.RecordPlayerData, global::ZeroFormatter.Segments.IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        readonly global::System.ArraySegment<byte> __originalBytes;
        readonly global::ZeroFormatter.DirtyTracker __tracker;
        readonly int __binaryLastIndex;
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// Sizes by field index: one byte for the bool at index 0 and four for the int at index 1.
        /// </summary>
        static readonly int[] __elementSizes = new int[]{1, 4};

        public override bool on
        {
            get
            {
                // Reads the bool at field index 0, with the stored last index and the extra bytes
                // passed in for fields the stored data may lack.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, bool>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                // Writes the bool into its fixed slot and passes the tracker along with it.
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, bool>(__originalBytes, 0, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override int recordID
        {
            get
            {
                // Reads recordID from field index 1 in the same way as on.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                // Updates recordID in its four-byte slot, with the tracker passed in.
                global::ZeroFormatter.Segments.ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 1, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }

        public RecordPlayerDataObjectSegment(global::ZeroFormatter.DirtyTracker dirtyTracker, global::System.ArraySegment<byte> originalBytes)
        {
            var bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // Edits are tracked on a child of the caller's tracker, not on the caller's tracker
            // itself.
            __tracker = dirtyTracker = dirtyTracker.CreateChild();
            __binaryLastIndex = global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // Unlike the LightningSpellData segment, no cache segments are built, because both
            // fields are fixed-size slots.
            __extraFixedBytes = global::ZeroFormatter.Segments.ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 1, __elementSizes);
        }

        public bool CanDirectCopy()
        {
            // True only while no property change has marked the tracker dirty.
            return !__tracker.IsDirty;
        }

        public global::System.ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }

        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // The rebuild condition matches the LightningSpellData segment: extra bytes or edits
            // force a fresh layout.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var __startOffset = offset;
                offset += (8 + 4 * (1 + 1));
                // Each fixed field is copied into the new layout from the original bytes or the
                // extra bytes, by its field index.
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, bool>(ref targetBytes, __startOffset, offset, 0, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += global::ZeroFormatter.Segments.ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, __startOffset, offset, 1, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.WriteSize(ref targetBytes, __startOffset, offset, 1);
            }
            else
            {
                // With no edits and no extra bytes, the original window is copied as it stands.
                return global::ZeroFormatter.Segments.ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }

}
