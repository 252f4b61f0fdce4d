// Stand-in for ZeroFormatter's ZeroFormatterEqualityComparer (library absent): the key comparer used by unions and dictionaries.
using System;
using System.Collections.Generic;
using System.Threading;
using ZeroFormatter.Formatters;

namespace ZeroFormatter.Comparers
{
    /// <summary>
    /// Keeps one comparer per T. Default fills the empty slot on first read, and Register
    /// overwrites it even after Default was read.
    /// </summary>
    public static class ZeroFormatterEqualityComparer<T>
    {
        static IEqualityComparer<T> comparer;

        // A registered comparer, else a generated one (ZeroFormatter.DynamicObjectSegments.*, e.g. ItemTypeEqualityComparer),
        // else EqualityComparer<T>.Default.
        public static IEqualityComparer<T> Default
        {
            get
            {
                var current = Volatile.Read(ref comparer);
                if (current == null)
                {
                    var generated = GeneratedCode.FindComparer(typeof(T));
                    current = generated != null ? (IEqualityComparer<T>)Activator.CreateInstance(generated) : EqualityComparer<T>.Default;
                    Interlocked.CompareExchange(ref comparer, current, null);
                    current = Volatile.Read(ref comparer);
                }
                return current;
            }
        }

        public static void Register(IEqualityComparer<T> equalityComparer)
        {
            if (equalityComparer == null)
            {
                throw new ArgumentNullException(nameof(equalityComparer));
            }
            Volatile.Write(ref comparer, equalityComparer);
        }
    }
}
