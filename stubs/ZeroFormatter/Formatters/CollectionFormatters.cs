// Stand-in for ZeroFormatter's built-in collection formatters (library absent): byte[], arrays, List, IList, Dictionary, IDictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using ZeroFormatter.Comparers;
using ZeroFormatter.Internal;

namespace ZeroFormatter.Formatters
{
    // Implemented by formatters whose decoded values are mutable objects that cannot report their own changes
    // (a Dictionary, a List, a plain object): whoever hands such a value out must assume it will be changed.
    internal interface IUntrackedValueFormatter
    {
        bool ReturnsUntrackedValues { get; }
    }

    internal static class FormatterTraits
    {
        public static bool ReturnsUntrackedValues<TTypeResolver, T>(Formatter<TTypeResolver, T> formatter)
            where TTypeResolver : ITypeResolver, new()
        {
            if (typeof(T).IsValueType)
            {
                return false;
            }
            var untracked = formatter as IUntrackedValueFormatter;
            return untracked != null && untracked.ReturnsUntrackedValues;
        }
    }

    // [int32 length, or -1 for null][bytes].
    internal class ByteArrayFormatter<TTypeResolver> : Formatter<TTypeResolver, byte[]>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return true; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, byte[] value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + value.Length);
            BinaryUtil.WriteInt32(ref bytes, offset, value.Length);
            Buffer.BlockCopy(value, 0, bytes, offset + 4, value.Length);
            return 4 + value.Length;
        }

        public override byte[] Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int length = BinaryUtil.ReadInt32(ref bytes, offset);
            if (length == -1)
            {
                byteSize = 4;
                return null;
            }
            var result = new byte[length];
            Buffer.BlockCopy(bytes, offset + 4, result, 0, length);
            byteSize = 4 + length;
            return result;
        }
    }

    // Shared by T[] and List<T>: [int32 count, or -1 for null][element][element]...
    internal static class SequenceCodec<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
    {
        public static int Write(ref byte[] bytes, int offset, IList<T> items)
        {
            if (items == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            var formatter = Formatter<TTypeResolver, T>.Default;
            int start = offset;
            int count = items.Count;
            int? length = formatter.GetLength();
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + (length.HasValue ? length.Value * count : 0));
            offset += BinaryUtil.WriteInt32(ref bytes, offset, count);
            for (int i = 0; i < count; i++)
            {
                offset += formatter.Serialize(ref bytes, offset, items[i]);
            }
            return offset - start;
        }

        // Null when the stored count is -1.
        public static T[] Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int count = BinaryUtil.ReadInt32(ref bytes, offset);
            if (count == -1)
            {
                byteSize = 4;
                return null;
            }
            var formatter = Formatter<TTypeResolver, T>.Default;
            int start = offset;
            offset += 4;
            var result = new T[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = formatter.Deserialize(ref bytes, offset, tracker, out int size);
                offset += size;
            }
            byteSize = offset - start;
            return result;
        }
    }

    internal class ArrayFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T[]>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return true; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, T[] value)
        {
            return SequenceCodec<TTypeResolver, T>.Write(ref bytes, offset, value);
        }

        public override T[] Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return SequenceCodec<TTypeResolver, T>.Read(ref bytes, offset, tracker, out byteSize);
        }
    }

    internal class ListFormatter<TTypeResolver, T> : Formatter<TTypeResolver, List<T>>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return true; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, List<T> value)
        {
            return SequenceCodec<TTypeResolver, T>.Write(ref bytes, offset, value);
        }

        public override List<T> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            var items = SequenceCodec<TTypeResolver, T>.Read(ref bytes, offset, tracker, out byteSize);
            return items == null ? null : new List<T>(items);
        }
    }

    // IList<T>. Fixed-size elements: [int32 count, or -1 for null][element]...
    // Variable-size elements: [int32 total byte size, or -1][int32 count][int32 offset of each element, from the
    // list's first byte]...[element]...
    // Reads give a list that marks the owner's tracker dirty when it is changed.
    internal class InterfaceListFormatter<TTypeResolver, T> : Formatter<TTypeResolver, IList<T>>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return FormatterTraits.ReturnsUntrackedValues(Formatter<TTypeResolver, T>.Default); }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, IList<T> value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            var formatter = Formatter<TTypeResolver, T>.Default;
            int? length = formatter.GetLength();
            int count = value.Count;
            int start = offset;
            if (length.HasValue)
            {
                BinaryUtil.EnsureCapacity(ref bytes, offset, 4 + length.Value * count);
                offset += BinaryUtil.WriteInt32(ref bytes, offset, count);
                for (int i = 0; i < count; i++)
                {
                    offset += formatter.Serialize(ref bytes, offset, value[i]);
                }
                return offset - start;
            }
            int header = 8 + 4 * count;
            BinaryUtil.EnsureCapacity(ref bytes, offset, header);
            offset += header;
            for (int i = 0; i < count; i++)
            {
                BinaryUtil.WriteInt32(ref bytes, start + 8 + 4 * i, offset - start);
                offset += formatter.Serialize(ref bytes, offset, value[i]);
            }
            BinaryUtil.WriteInt32(ref bytes, start, offset - start);
            BinaryUtil.WriteInt32(ref bytes, start + 4, count);
            return offset - start;
        }

        public override IList<T> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int first = BinaryUtil.ReadInt32(ref bytes, offset);
            if (first == -1)
            {
                byteSize = 4;
                return null;
            }
            // Every element is decoded here at once, unlike ZeroFormatter, whose IList<T> segment
            // decodes elements lazily when they are read.
            var formatter = Formatter<TTypeResolver, T>.Default;
            int? length = formatter.GetLength();
            List<T> items;
            int size;
            if (length.HasValue)
            {
                int count = first;
                items = new List<T>(count);
                int position = offset + 4;
                for (int i = 0; i < count; i++)
                {
                    items.Add(formatter.Deserialize(ref bytes, position, tracker, out size));
                    position += size;
                }
                byteSize = position - offset;
            }
            else
            {
                byteSize = first;
                int count = BinaryUtil.ReadInt32(ref bytes, offset + 4);
                items = new List<T>(count);
                for (int i = 0; i < count; i++)
                {
                    int relative = BinaryUtil.ReadInt32(ref bytes, offset + 8 + 4 * i);
                    items.Add(formatter.Deserialize(ref bytes, offset + relative, tracker, out size));
                }
            }
            return new TrackedList<T>(items, tracker);
        }
    }

    // Shared by Dictionary and IDictionary: [int32 count, or -1 for null][key][value][key][value]...
    internal static class DictionaryCodec<TTypeResolver, TKey, TValue>
        where TTypeResolver : ITypeResolver, new()
    {
        public static int Write(ref byte[] bytes, int offset, IDictionary<TKey, TValue> value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            var keyFormatter = Formatter<TTypeResolver, TKey>.Default;
            var valueFormatter = Formatter<TTypeResolver, TValue>.Default;
            int start = offset;
            offset += BinaryUtil.WriteInt32(ref bytes, offset, value.Count);
            foreach (var pair in value)
            {
                offset += keyFormatter.Serialize(ref bytes, offset, pair.Key);
                offset += valueFormatter.Serialize(ref bytes, offset, pair.Value);
            }
            return offset - start;
        }

        public static Dictionary<TKey, TValue> Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            int count = BinaryUtil.ReadInt32(ref bytes, offset);
            if (count == -1)
            {
                byteSize = 4;
                return null;
            }
            var keyFormatter = Formatter<TTypeResolver, TKey>.Default;
            var valueFormatter = Formatter<TTypeResolver, TValue>.Default;
            var result = new Dictionary<TKey, TValue>(count, ZeroFormatterEqualityComparer<TKey>.Default);
            int position = offset + 4;
            int size;
            for (int i = 0; i < count; i++)
            {
                TKey key = keyFormatter.Deserialize(ref bytes, position, tracker, out size);
                position += size;
                TValue item = valueFormatter.Deserialize(ref bytes, position, tracker, out size);
                position += size;
                result[key] = item;
            }
            byteSize = position - offset;
            return result;
        }
    }

    internal class DictionaryFormatter<TTypeResolver, TKey, TValue> : Formatter<TTypeResolver, Dictionary<TKey, TValue>>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return true; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, Dictionary<TKey, TValue> value)
        {
            return DictionaryCodec<TTypeResolver, TKey, TValue>.Write(ref bytes, offset, value);
        }

        public override Dictionary<TKey, TValue> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return DictionaryCodec<TTypeResolver, TKey, TValue>.Read(ref bytes, offset, tracker, out byteSize);
        }
    }

    internal class InterfaceDictionaryFormatter<TTypeResolver, TKey, TValue> : Formatter<TTypeResolver, IDictionary<TKey, TValue>>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
    {
        public bool ReturnsUntrackedValues
        {
            get { return true; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, IDictionary<TKey, TValue> value)
        {
            return DictionaryCodec<TTypeResolver, TKey, TValue>.Write(ref bytes, offset, value);
        }

        /// <summary>
        /// This gives an eagerly filled Dictionary that never marks the tracker dirty, unlike
        /// ZeroFormatter's lazy, change-tracking IDictionary segment.
        /// </summary>
        public override IDictionary<TKey, TValue> Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return DictionaryCodec<TTypeResolver, TKey, TValue>.Read(ref bytes, offset, tracker, out byteSize);
        }
    }

    // The IList<T> handed out by InterfaceListFormatter: a plain list that marks its tracker dirty on every change.
    internal sealed class TrackedList<T> : IList<T>, IReadOnlyList<T>
    {
        readonly List<T> items;
        readonly DirtyTracker tracker;

        public TrackedList(List<T> items, DirtyTracker tracker)
        {
            this.items = items;
            this.tracker = tracker;
        }

        void Changed()
        {
            if (tracker != null)
            {
                tracker.Dirty();
            }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                items[index] = value;
                Changed();
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            items.Add(item);
            Changed();
        }

        public void Clear()
        {
            items.Clear();
            Changed();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            Changed();
        }

        public bool Remove(T item)
        {
            bool removed = items.Remove(item);
            if (removed)
            {
                Changed();
            }
            return removed;
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
            Changed();
        }
    }
}
