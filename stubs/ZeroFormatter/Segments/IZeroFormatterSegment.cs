// Stand-in for ZeroFormatter's IZeroFormatterSegment (library absent): an object read lazily from bytes that writes itself back.
using System;

namespace ZeroFormatter.Segments
{
    public interface IZeroFormatterSegment
    {
        // True while nothing in the object changed, so its original bytes can be copied as they are.
        bool CanDirectCopy();

        // The bytes the object was read from.
        ArraySegment<byte> GetBufferReference();

        // Writes the object at offset (copying or rebuilding) and returns the bytes written.
        int Serialize(ref byte[] targetBytes, int offset);
    }
}
