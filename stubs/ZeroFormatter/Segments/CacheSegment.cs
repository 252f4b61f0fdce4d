// Stand-in for ZeroFormatter's CacheSegment (library absent): one lazily decoded member of a segment object.
using System;
using ZeroFormatter.Formatters;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Segments
{
    // Holds the stored bytes of one member (from its slot; an absent member has a null Array and reads as
    // default(T)). The value is decoded on first read; setting it marks the owner's tracker dirty. Reading a value
    // that cannot report its own changes (a Dictionary, a List, a byte[], a plain object) also marks the tracker
    // dirty, since the caller may change it in place.
    public struct CacheSegment<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
    {
        const byte Untouched = 0;
        const byte Decoded = 1;
        const byte Assigned = 2;

        readonly DirtyTracker tracker;
        readonly ArraySegment<byte> originalBytes;
        T cached;
        byte state;

        public CacheSegment(DirtyTracker tracker, ArraySegment<byte> originalBytes)
        {
            this.tracker = tracker;
            this.originalBytes = originalBytes;
            cached = default(T);
            state = Untouched;
        }

        public T Value
        {
            get
            {
                if (state == Untouched)
                {
                    var formatter = Formatter<TTypeResolver, T>.Default;
                    if (originalBytes.Array != null)
                    {
                        var bytes = originalBytes.Array;
                        cached = formatter.Deserialize(ref bytes, originalBytes.Offset, tracker, out int size);
                    }
                    else
                    {
                        cached = default(T);
                    }
                    state = Decoded;
                    if (tracker != null && FormatterTraits.ReturnsUntrackedValues(formatter))
                    {
                        tracker.Dirty();
                    }
                }
                return cached;
            }
            set
            {
                cached = value;
                state = Assigned;
                if (tracker != null)
                {
                    tracker.Dirty();
                }
            }
        }

        // Writes the member at offset. An untouched member copies exactly its own stored bytes; otherwise the
        // current value is encoded (a lazily read nested object still copies itself when it did not change).
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            var formatter = Formatter<TTypeResolver, T>.Default;
            if (state == Untouched)
            {
                if (originalBytes.Array == null)
                {
                    return formatter.Serialize(ref targetBytes, offset, default(T));
                }
                int? fixedLength = formatter.GetLength();
                int length;
                if (fixedLength.HasValue)
                {
                    length = fixedLength.Value;
                }
                else
                {
                    var source = originalBytes.Array;
                    formatter.Deserialize(ref source, originalBytes.Offset, new DirtyTracker(), out length);
                }
                return BinaryUtil.WriteBytes(ref targetBytes, offset, originalBytes.Array, originalBytes.Offset, length);
            }
            return formatter.Serialize(ref targetBytes, offset, cached);
        }
    }
}
