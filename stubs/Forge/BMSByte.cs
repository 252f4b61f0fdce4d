// Stand-in for Forge Networking's BMSByte (library absent): a growable byte buffer with a moving read start.
using System;

namespace BeardedManStudios
{
    public class BMSByte
    {
        public byte[] byteArr = new byte[0];

        private int index;

        // Number of bytes between the read start and the end of the written data.
        public int Size { get; private set; }

        public int StartIndex(int offset = 0)
        {
            return index + offset;
        }

        public void MoveStartIndex(int count)
        {
            if (count > Size)
            {
                throw new IndexOutOfRangeException("Cannot move past the end of the buffer (" + count + " > " + Size + ")");
            }
            index += count;
            Size -= count;
        }

        public void Clear()
        {
            index = 0;
            Size = 0;
        }

        public BMSByte Append(byte[] bytes)
        {
            return Append(bytes, 0, bytes.Length);
        }

        public BMSByte Append(byte[] bytes, int offset, int count)
        {
            EnsureCapacity(count);
            Buffer.BlockCopy(bytes, offset, byteArr, index + Size, count);
            Size += count;
            return this;
        }

        public BMSByte Append(BMSByte other)
        {
            return Append(other.byteArr, other.StartIndex(), other.Size);
        }

        public BMSByte Clone(byte[] bytes)
        {
            Clear();
            return Append(bytes);
        }

        // The unread bytes as a new array.
        public byte[] CompressBytes()
        {
            byte[] result = new byte[Size];
            Buffer.BlockCopy(byteArr, index, result, 0, Size);
            return result;
        }

        // Takes count bytes from the read start and moves past them.
        public byte[] ReadBytes(int count)
        {
            if (count > Size)
            {
                throw new IndexOutOfRangeException("Only " + Size + " bytes left, " + count + " requested");
            }
            byte[] result = new byte[count];
            Buffer.BlockCopy(byteArr, index, result, 0, count);
            MoveStartIndex(count);
            return result;
        }

        private void EnsureCapacity(int extra)
        {
            int needed = index + Size + extra;
            if (needed <= byteArr.Length)
            {
                return;
            }
            byte[] grown = new byte[Math.Max(needed, Math.Max(16, byteArr.Length * 2))];
            Buffer.BlockCopy(byteArr, 0, grown, 0, index + Size);
            byteArr = grown;
        }
    }
}
