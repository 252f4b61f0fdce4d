// Stand-in for ZeroFormatter's KeyTuple (library absent): small immutable tuples with value equality, used as dictionary keys.
using System;
using System.Collections.Generic;

namespace ZeroFormatter
{
    /// <summary>
    /// Two- and three-item keys compare item by item with each type's default equality comparer,
    /// and hash by combining those items' hashes, so equal tuples hash alike. HashCode.Combine is
    /// seeded per process, so these hashes should not be stored. A null item equals only null, and
    /// ToString prints it as nothing.
    /// </summary>
    [Serializable]
    public struct KeyTuple<T1, T2> : IEquatable<KeyTuple<T1, T2>>
    {
        readonly T1 item1;
        readonly T2 item2;

        public KeyTuple(T1 item1, T2 item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public T1 Item1
        {
            get { return item1; }
        }

        public T2 Item2
        {
            get { return item2; }
        }

        public bool Equals(KeyTuple<T1, T2> other)
        {
            return EqualityComparer<T1>.Default.Equals(item1, other.item1)
                && EqualityComparer<T2>.Default.Equals(item2, other.item2);
        }

        public override bool Equals(object obj)
        {
            return obj is KeyTuple<T1, T2> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(EqualityComparer<T1>.Default.GetHashCode(item1), EqualityComparer<T2>.Default.GetHashCode(item2));
        }

        public static bool operator ==(KeyTuple<T1, T2> left, KeyTuple<T1, T2> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(KeyTuple<T1, T2> left, KeyTuple<T1, T2> right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return "(" + item1 + ", " + item2 + ")";
        }
    }

    [Serializable]
    public struct KeyTuple<T1, T2, T3> : IEquatable<KeyTuple<T1, T2, T3>>
    {
        readonly T1 item1;
        readonly T2 item2;
        readonly T3 item3;

        public KeyTuple(T1 item1, T2 item2, T3 item3)
        {
            this.item1 = item1;
            this.item2 = item2;
            this.item3 = item3;
        }

        public T1 Item1
        {
            get { return item1; }
        }

        public T2 Item2
        {
            get { return item2; }
        }

        public T3 Item3
        {
            get { return item3; }
        }

        public bool Equals(KeyTuple<T1, T2, T3> other)
        {
            return EqualityComparer<T1>.Default.Equals(item1, other.item1)
                && EqualityComparer<T2>.Default.Equals(item2, other.item2)
                && EqualityComparer<T3>.Default.Equals(item3, other.item3);
        }

        public override bool Equals(object obj)
        {
            return obj is KeyTuple<T1, T2, T3> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(EqualityComparer<T1>.Default.GetHashCode(item1), EqualityComparer<T2>.Default.GetHashCode(item2), EqualityComparer<T3>.Default.GetHashCode(item3));
        }

        public static bool operator ==(KeyTuple<T1, T2, T3> left, KeyTuple<T1, T2, T3> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(KeyTuple<T1, T2, T3> left, KeyTuple<T1, T2, T3> right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return "(" + item1 + ", " + item2 + ", " + item3 + ")";
        }
    }
}
