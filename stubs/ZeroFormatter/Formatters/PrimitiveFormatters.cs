// Stand-in for ZeroFormatter's built-in value formatters (library absent): primitives, string, enums, nullables, DateTime, TimeSpan, KeyTuple.
using System;
using System.Runtime.CompilerServices;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    // Fixed-size values that hold no references: no dirty tracking needed.
    internal abstract class FixedValueFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
    {
        protected abstract int Size { get; }

        public override int? GetLength()
        {
            return Size;
        }

        public override bool NoUseDirtyTracker
        {
            get { return true; }
        }
    }

    internal class BooleanFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, bool>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 1; }
        }

        public override int Serialize(ref byte[] bytes, int offset, bool value)
        {
            return BinaryUtil.WriteBoolean(ref bytes, offset, value);
        }

        public override bool Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 1;
            return BinaryUtil.ReadBoolean(ref bytes, offset);
        }
    }

    internal class ByteFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, byte>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 1; }
        }

        public override int Serialize(ref byte[] bytes, int offset, byte value)
        {
            return BinaryUtil.WriteByte(ref bytes, offset, value);
        }

        public override byte Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 1;
            return BinaryUtil.ReadByte(ref bytes, offset);
        }
    }

    internal class SByteFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, sbyte>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 1; }
        }

        public override int Serialize(ref byte[] bytes, int offset, sbyte value)
        {
            return BinaryUtil.WriteSByte(ref bytes, offset, value);
        }

        public override sbyte Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 1;
            return BinaryUtil.ReadSByte(ref bytes, offset);
        }
    }

    internal class Int16Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, short>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 2; }
        }

        public override int Serialize(ref byte[] bytes, int offset, short value)
        {
            return BinaryUtil.WriteInt16(ref bytes, offset, value);
        }

        public override short Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 2;
            return BinaryUtil.ReadInt16(ref bytes, offset);
        }
    }

    internal class UInt16Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, ushort>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 2; }
        }

        public override int Serialize(ref byte[] bytes, int offset, ushort value)
        {
            return BinaryUtil.WriteUInt16(ref bytes, offset, value);
        }

        public override ushort Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 2;
            return BinaryUtil.ReadUInt16(ref bytes, offset);
        }
    }

    internal class CharFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, char>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 2; }
        }

        public override int Serialize(ref byte[] bytes, int offset, char value)
        {
            return BinaryUtil.WriteChar(ref bytes, offset, value);
        }

        public override char Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 2;
            return BinaryUtil.ReadChar(ref bytes, offset);
        }
    }

    internal class Int32Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, int>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 4; }
        }

        public override int Serialize(ref byte[] bytes, int offset, int value)
        {
            return BinaryUtil.WriteInt32(ref bytes, offset, value);
        }

        public override int Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }

    internal class UInt32Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, uint>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 4; }
        }

        public override int Serialize(ref byte[] bytes, int offset, uint value)
        {
            return BinaryUtil.WriteUInt32(ref bytes, offset, value);
        }

        public override uint Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return BinaryUtil.ReadUInt32(ref bytes, offset);
        }
    }

    internal class Int64Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, long>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 8; }
        }

        public override int Serialize(ref byte[] bytes, int offset, long value)
        {
            return BinaryUtil.WriteInt64(ref bytes, offset, value);
        }

        public override long Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 8;
            return BinaryUtil.ReadInt64(ref bytes, offset);
        }
    }

    internal class UInt64Formatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, ulong>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 8; }
        }

        public override int Serialize(ref byte[] bytes, int offset, ulong value)
        {
            return BinaryUtil.WriteUInt64(ref bytes, offset, value);
        }

        public override ulong Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 8;
            return BinaryUtil.ReadUInt64(ref bytes, offset);
        }
    }

    internal class SingleFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, float>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 4; }
        }

        public override int Serialize(ref byte[] bytes, int offset, float value)
        {
            return BinaryUtil.WriteSingle(ref bytes, offset, value);
        }

        public override float Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            return BinaryUtil.ReadSingle(ref bytes, offset);
        }
    }

    internal class DoubleFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, double>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 8; }
        }

        public override int Serialize(ref byte[] bytes, int offset, double value)
        {
            return BinaryUtil.WriteDouble(ref bytes, offset, value);
        }

        public override double Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 8;
            return BinaryUtil.ReadDouble(ref bytes, offset);
        }
    }

    // [int64 whole seconds since 1970-01-01 UTC][int32 nanoseconds 0..999999999]; read back as Utc.
    // A Local value is converted to UTC first; Utc and Unspecified values are taken as they are.
    internal class DateTimeFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, DateTime>
        where TTypeResolver : ITypeResolver, new()
    {
        static readonly long EpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        protected override int Size
        {
            get { return 12; }
        }

        public override int Serialize(ref byte[] bytes, int offset, DateTime value)
        {
            // This stub converts only Local values, so an Unspecified value is written as if it
            // were already UTC. ZeroFormatter calls ToUniversalTime on every value, and that
            // method treats Unspecified as local time, so the two can write different seconds for
            // the same input.
            if (value.Kind == DateTimeKind.Local)
            {
                value = value.ToUniversalTime();
            }
            long ticks = value.Ticks - EpochTicks;
            long seconds = Math.DivRem(ticks, TimeSpan.TicksPerSecond, out long rest);
            if (rest < 0)
            {
                seconds -= 1;
                rest += TimeSpan.TicksPerSecond;
            }
            BinaryUtil.EnsureCapacity(ref bytes, offset, 12);
            BinaryUtil.WriteInt64(ref bytes, offset, seconds);
            BinaryUtil.WriteInt32(ref bytes, offset + 8, (int)(rest * 100));
            return 12;
        }

        public override DateTime Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 12;
            long seconds = BinaryUtil.ReadInt64(ref bytes, offset);
            int nanos = BinaryUtil.ReadInt32(ref bytes, offset + 8);
            return new DateTime(EpochTicks + seconds * TimeSpan.TicksPerSecond + nanos / 100, DateTimeKind.Utc);
        }
    }

    // [int64 whole seconds (rounded down)][int32 nanoseconds 0..999999999].
    internal class TimeSpanFormatter<TTypeResolver> : FixedValueFormatter<TTypeResolver, TimeSpan>
        where TTypeResolver : ITypeResolver, new()
    {
        protected override int Size
        {
            get { return 12; }
        }

        public override int Serialize(ref byte[] bytes, int offset, TimeSpan value)
        {
            long seconds = Math.DivRem(value.Ticks, TimeSpan.TicksPerSecond, out long rest);
            if (rest < 0)
            {
                seconds -= 1;
                rest += TimeSpan.TicksPerSecond;
            }
            BinaryUtil.EnsureCapacity(ref bytes, offset, 12);
            BinaryUtil.WriteInt64(ref bytes, offset, seconds);
            BinaryUtil.WriteInt32(ref bytes, offset + 8, (int)(rest * 100));
            return 12;
        }

        public override TimeSpan Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 12;
            long seconds = BinaryUtil.ReadInt64(ref bytes, offset);
            int nanos = BinaryUtil.ReadInt32(ref bytes, offset + 8);
            return new TimeSpan(seconds * TimeSpan.TicksPerSecond + nanos / 100);
        }
    }

    // [int32 UTF-8 byte count, or -1 for null][UTF-8 bytes].
    internal class StringFormatter<TTypeResolver> : Formatter<TTypeResolver, string>
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return null;
        }

        public override bool NoUseDirtyTracker
        {
            get { return true; }
        }

        public override int Serialize(ref byte[] bytes, int offset, string value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4);
            int count = BinaryUtil.WriteStringUtf8(ref bytes, offset + 4, value);
            BinaryUtil.WriteInt32(ref bytes, offset, count);
            return 4 + count;
        }

        public override string Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int count = BinaryUtil.ReadInt32(ref bytes, offset);
            if (count == -1)
            {
                byteSize = 4;
                return null;
            }
            byteSize = 4 + count;
            return BinaryUtil.ReadStringUtf8(ref bytes, offset + 4, count);
        }
    }

    // An enum is written exactly as its underlying integer type (an int-backed enum is an int32).
    internal class EnumFormatter<TTypeResolver, T> : FixedValueFormatter<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
        where T : struct, Enum
    {
        static readonly int size = Unsafe.SizeOf<T>();

        protected override int Size
        {
            get { return size; }
        }

        public override int Serialize(ref byte[] bytes, int offset, T value)
        {
            switch (size)
            {
                case 1:
                    return BinaryUtil.WriteByte(ref bytes, offset, Unsafe.As<T, byte>(ref value));
                case 2:
                    return BinaryUtil.WriteUInt16(ref bytes, offset, Unsafe.As<T, ushort>(ref value));
                case 4:
                    return BinaryUtil.WriteUInt32(ref bytes, offset, Unsafe.As<T, uint>(ref value));
                default:
                    return BinaryUtil.WriteUInt64(ref bytes, offset, Unsafe.As<T, ulong>(ref value));
            }
        }

        public override T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = size;
            T result = default(T);
            switch (size)
            {
                case 1:
                    Unsafe.As<T, byte>(ref result) = BinaryUtil.ReadByte(ref bytes, offset);
                    break;
                case 2:
                    Unsafe.As<T, ushort>(ref result) = BinaryUtil.ReadUInt16(ref bytes, offset);
                    break;
                case 4:
                    Unsafe.As<T, uint>(ref result) = BinaryUtil.ReadUInt32(ref bytes, offset);
                    break;
                default:
                    Unsafe.As<T, ulong>(ref result) = BinaryUtil.ReadUInt64(ref bytes, offset);
                    break;
            }
            return result;
        }
    }

    // [bool hasValue][value]. With a fixed-size T the value bytes are always present (zero when null),
    // so the size stays fixed (a nullable int-backed enum is 5 bytes); otherwise they follow only when set.
    internal class NullableFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T?>
        where TTypeResolver : ITypeResolver, new()
        where T : struct
    {
        readonly Formatter<TTypeResolver, T> inner = Formatter<TTypeResolver, T>.Default;

        public override int? GetLength()
        {
            int? length = inner.GetLength();
            return length.HasValue ? 1 + length.Value : (int?)null;
        }

        public override bool NoUseDirtyTracker
        {
            get { return inner.NoUseDirtyTracker; }
        }

        public override int Serialize(ref byte[] bytes, int offset, T? value)
        {
            BinaryUtil.WriteBoolean(ref bytes, offset, value.HasValue);
            if (value.HasValue)
            {
                return 1 + inner.Serialize(ref bytes, offset + 1, value.Value);
            }
            int? length = inner.GetLength();
            if (!length.HasValue)
            {
                return 1;
            }
            BinaryUtil.EnsureCapacity(ref bytes, offset + 1, length.Value);
            Array.Clear(bytes, offset + 1, length.Value);
            return 1 + length.Value;
        }

        public override T? Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int? length = inner.GetLength();
            if (!BinaryUtil.ReadBoolean(ref bytes, offset))
            {
                byteSize = length.HasValue ? 1 + length.Value : 1;
                return null;
            }
            T value = inner.Deserialize(ref bytes, offset + 1, tracker, out int size);
            byteSize = 1 + size;
            return value;
        }
    }

    // The items one after another, no header.
    internal class KeyTupleFormatter<TTypeResolver, T1, T2> : Formatter<TTypeResolver, KeyTuple<T1, T2>>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, T1> formatter1 = Formatter<TTypeResolver, T1>.Default;
        readonly Formatter<TTypeResolver, T2> formatter2 = Formatter<TTypeResolver, T2>.Default;

        public override int? GetLength()
        {
            int? a = formatter1.GetLength();
            int? b = formatter2.GetLength();
            return a.HasValue && b.HasValue ? a.Value + b.Value : (int?)null;
        }

        public override bool NoUseDirtyTracker
        {
            get { return formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker; }
        }

        public override int Serialize(ref byte[] bytes, int offset, KeyTuple<T1, T2> value)
        {
            int start = offset;
            offset += formatter1.Serialize(ref bytes, offset, value.Item1);
            offset += formatter2.Serialize(ref bytes, offset, value.Item2);
            return offset - start;
        }

        public override KeyTuple<T1, T2> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int start = offset;
            int size;
            T1 item1 = formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            T2 item2 = formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize = offset - start;
            return new KeyTuple<T1, T2>(item1, item2);
        }
    }

    /// <summary>
    /// This stub has KeyTuple formatters for two and three items only. ZeroFormatter's KeyTuple
    /// types run from one to eight items, and in this stub the other arities find no formatter.
    /// </summary>
    internal class KeyTupleFormatter<TTypeResolver, T1, T2, T3> : Formatter<TTypeResolver, KeyTuple<T1, T2, T3>>
        where TTypeResolver : ITypeResolver, new()
    {
        readonly Formatter<TTypeResolver, T1> formatter1 = Formatter<TTypeResolver, T1>.Default;
        readonly Formatter<TTypeResolver, T2> formatter2 = Formatter<TTypeResolver, T2>.Default;
        readonly Formatter<TTypeResolver, T3> formatter3 = Formatter<TTypeResolver, T3>.Default;

        public override int? GetLength()
        {
            int? a = formatter1.GetLength();
            int? b = formatter2.GetLength();
            int? c = formatter3.GetLength();
            return a.HasValue && b.HasValue && c.HasValue ? a.Value + b.Value + c.Value : (int?)null;
        }

        public override bool NoUseDirtyTracker
        {
            get { return formatter1.NoUseDirtyTracker && formatter2.NoUseDirtyTracker && formatter3.NoUseDirtyTracker; }
        }

        public override int Serialize(ref byte[] bytes, int offset, KeyTuple<T1, T2, T3> value)
        {
            int start = offset;
            offset += formatter1.Serialize(ref bytes, offset, value.Item1);
            offset += formatter2.Serialize(ref bytes, offset, value.Item2);
            offset += formatter3.Serialize(ref bytes, offset, value.Item3);
            return offset - start;
        }

        public override KeyTuple<T1, T2, T3> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int start = offset;
            int size;
            T1 item1 = formatter1.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            T2 item2 = formatter2.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            T3 item3 = formatter3.Deserialize(ref bytes, offset, tracker, out size);
            offset += size;
            byteSize = offset - start;
            return new KeyTuple<T1, T2, T3>(item1, item2, item3);
        }
    }
}
