/*
 * Provides ZeroFormatter support for six enum types nested in the TMPro.Examples classes: for each
 * one there is a fixed four-byte formatter, a five-byte nullable formatter and an equality
 * comparer. Each plain formatter writes the enum's int value at the given offset and reads it back
 * with a cast. Each nullable formatter puts a presence flag at offset and the int at offset + 1.
 * Every formatter states its size up front through GetLength, and Deserialize reports the same
 * count in byteSize, so an enclosing layout can place the fields around it by arithmetic alone.
 * The comparers equate and hash values by that same int.
 */
#pragma warning disable 108

namespace ZeroFormatter.DynamicObjectSegments.TMPro.Examples
{
    /// <summary>
    /// Stores a CameraController.CameraModes value as its int form in one four-byte slot.
    /// </summary>
    public class CameraController_CameraModesFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.CameraController.CameraModes>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Returns a non-null, fixed 4: every value takes the same four bytes, whatever its
            // number.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.CameraController.CameraModes value)
        {
            // WriteInt32's own result is handed back as the byte count, and bytes is passed by
            // ref, so an array it swaps in is seen by the caller.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.CameraController.CameraModes Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // Set to the constant 4, so the caller's next offset is offset + 4 regardless of what
            // was read.
            byteSize = 4;
            return (global::TMPro.Examples.CameraController.CameraModes)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Wraps CameraModes? in five bytes: a presence flag at offset, then the int at offset + 1.
    /// </summary>
    public class NullableCameraController_CameraModesFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.CameraController.CameraModes?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // The length stays 5 for null too, so a missing value never changes the size of
            // whatever holds it.
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.CameraController.CameraModes? value)
        {
            // The flag is written in both branches, and Deserialize reads it first to learn
            // whether the next four bytes hold a value.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                // For null, capacity is only secured up to offset + 5. The four payload bytes stay
                // unwritten, but the buffer is still sized for the full slot.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Both branches return 5: at offset 20 the flag is at 20, the int at 21 to 24, and the
            // next field at 25.
            return 5;
        }

        public override global::TMPro.Examples.CameraController.CameraModes? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A false flag returns null without touching the int bytes, yet byteSize above still
            // reports all 5.
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::TMPro.Examples.CameraController.CameraModes)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Compares and hashes CameraModes through its int value, for collections keyed on that enum.
    /// </summary>
    public class CameraController_CameraModesEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.CameraController.CameraModes>
    {
        public bool Equals(global::TMPro.Examples.CameraController.CameraModes x, global::TMPro.Examples.CameraController.CameraModes y)
        {
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.CameraController.CameraModes x)
        {
            // The hash is the int value itself, so any two values that Equals calls equal get the
            // same hash.
            return (int)x;
        }
    }

    /// <summary>
    /// Uses the same four-byte layout as the CameraModes formatter, here for ObjectSpin.MotionType.
    /// </summary>
    public class ObjectSpin_MotionTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.ObjectSpin.MotionType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.ObjectSpin.MotionType value)
        {
            // The enum is cast to int first, so what is written is its number, not its name.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.ObjectSpin.MotionType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Any int at offset becomes a MotionType through the cast, including a number that no
            // member of the enum names, because C# does not check.
            return (global::TMPro.Examples.ObjectSpin.MotionType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable MotionType: a flag byte, then the int, five bytes in total whether or not a value
    /// is present.
    /// </summary>
    public class NullableObjectSpin_MotionTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.ObjectSpin.MotionType?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.ObjectSpin.MotionType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            // value != null is tested once for the flag and again to pick the branch, so the flag
            // and the payload agree.
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::TMPro.Examples.ObjectSpin.MotionType? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // Set before the flag check so the out parameter is assigned on both return paths, as
            // C# requires.
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::TMPro.Examples.ObjectSpin.MotionType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class ObjectSpin_MotionTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.ObjectSpin.MotionType>
    {
        public bool Equals(global::TMPro.Examples.ObjectSpin.MotionType x, global::TMPro.Examples.ObjectSpin.MotionType y)
        {
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.ObjectSpin.MotionType x)
        {
            // Returning the int keeps GetHashCode in line with Equals, which also compares by
            // value.
            return (int)x;
        }
    }

    /// <summary>
    /// Four-byte formatter for TMP_ExampleScript_01.objectType, stored as the enum's int value.
    /// </summary>
    public class TMP_ExampleScript_01_objectTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_ExampleScript_01.objectType>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // 4 matches the single Int32 that Serialize writes.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_ExampleScript_01.objectType value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.TMP_ExampleScript_01.objectType Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::TMPro.Examples.TMP_ExampleScript_01.objectType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable counterpart for objectType?, taking five bytes: the flag first, the int after.
    /// </summary>
    public class NullableTMP_ExampleScript_01_objectTypeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_ExampleScript_01.objectType?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_ExampleScript_01.objectType? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                // The cast unwraps the nullable, which would throw on null, but it runs only
                // inside the value != null branch.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::TMPro.Examples.TMP_ExampleScript_01.objectType? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            // Reads at offset + 1 to step over the flag byte that Serialize put at offset.
            return (global::TMPro.Examples.TMP_ExampleScript_01.objectType)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class TMP_ExampleScript_01_objectTypeEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.TMP_ExampleScript_01.objectType>
    {
        public bool Equals(global::TMPro.Examples.TMP_ExampleScript_01.objectType x, global::TMPro.Examples.TMP_ExampleScript_01.objectType y)
        {
            // Plain == on two enum values, which compares their underlying numbers.
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.TMP_ExampleScript_01.objectType x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Four-byte formatter for the FpsCounterAnchorPositions enum nested in TMP_FrameRateCounter.
    /// </summary>
    public class TMP_FrameRateCounter_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // This cast back pairs with the (int) cast in Serialize.
            return (global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable form of the same enum, using the flag-plus-int five-byte slot.
    /// </summary>
    public class NullableTMP_FrameRateCounter_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions? value)
        {
            // The flag records value != null at offset, and the payload, if any, follows at offset
            // + 1.
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                // Even with no payload, the buffer is made to span offset + 5, so the reported
                // size of 5 is backed by real space.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            // A fixed 5, whether the slot holds a value or a null.
            byteSize = 5;
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class TMP_FrameRateCounter_FpsCounterAnchorPositionsEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions>
    {
        public bool Equals(global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions x, global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions y)
        {
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.TMP_FrameRateCounter.FpsCounterAnchorPositions x)
        {
            // Hashes by the int value, matching the == test in Equals.
            return (int)x;
        }
    }

    /// <summary>
    /// TMP_UiFrameRateCounter nests its own type named FpsCounterAnchorPositions, distinct from the
    /// TMP_FrameRateCounter one. It therefore gets its own formatter, with the same four-byte
    /// layout.
    /// </summary>
    public class TMP_UiFrameRateCounter_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions value)
        {
            // Returns WriteInt32's result unchanged as the number of bytes written.
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return (global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Five-byte nullable formatter for the TMP_UiFrameRateCounter anchor enum.
    /// </summary>
    public class NullableTMP_UiFrameRateCounter_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                // Only reached when value is set, so the int written at offset + 1 is always a
                // real value.
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            return 5;
        }

        public override global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // ReadBoolean decides the path: false yields null, and true decodes the int that
            // follows.
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    /// <summary>
    /// Equality and hashing by int value for the TMP_UiFrameRateCounter anchor enum.
    /// </summary>
    public class TMP_UiFrameRateCounter_FpsCounterAnchorPositionsEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions>
    {
        public bool Equals(global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions x, global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions y)
        {
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.TMP_UiFrameRateCounter.FpsCounterAnchorPositions x)
        {
            return (int)x;
        }
    }

    /// <summary>
    /// Another FpsCounterAnchorPositions of the same name, this one nested in
    /// TMPro_InstructionOverlay, with the four-byte int layout.
    /// </summary>
    public class TMPro_InstructionOverlay_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            // Fixed at 4, the width of the Int32 written for each value.
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // A byteSize of 4 tells the caller to resume at offset + 4; for example, offset 0
            // leads to the next field at 4.
            return (global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    /// <summary>
    /// Nullable formatter for the InstructionOverlay enum: the flag at offset, the int at offset +
    /// 1.
    /// </summary>
    public class NullableTMPro_InstructionOverlay_FpsCounterAnchorPositionsFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions?>
    where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 5;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions? value)
        {
            global::ZeroFormatter.Internal.BinaryUtil.WriteBoolean(ref bytes, offset, value != null);
            if(value != null)
            {
                global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset + 1, (int)value);
            }
            else
            {
                // The null branch writes no int. It only secures room up to offset + 5, which
                // keeps the slot width fixed.
                global::ZeroFormatter.Internal.BinaryUtil.EnsureCapacity(ref bytes, offset, offset + 5);
            }

            // Returned in both branches, equal to GetLength.
            return 5;
        }

        public override global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions? Deserialize(ref byte[] bytes, int offset, global::ZeroFormatter.DirtyTracker tracker, out int byteSize)
        {
            byteSize = 5;
            // A null slot still reports a byteSize of 5, because that was set before this test.
            if(global::ZeroFormatter.Internal.BinaryUtil.ReadBoolean(ref bytes, offset) == false)
            {
                return null;
            }

            return (global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset + 1);
        }
    }

    public class TMPro_InstructionOverlay_FpsCounterAnchorPositionsEqualityComparer : global::System.Collections.Generic.IEqualityComparer<global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions>
    {
        public bool Equals(global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions x, global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions y)
        {
            return x == y;
        }

        public int GetHashCode(global::TMPro.Examples.TMPro_InstructionOverlay.FpsCounterAnchorPositions x)
        {
            // The int value doubles as the hash, so equal values hash alike.
            return (int)x;
        }
    }
}
