// Stand-in for ZeroFormatter's attributes (library absent): they mark the types and members the serializer lays out.
using System;

namespace ZeroFormatter
{
    // A class or struct laid out by index; classes get the object layout, structs the concatenated layout.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class ZeroFormattableAttribute : Attribute
    {
    }

    // The member's wire index; the layout follows these numbers, not the declaration order.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class IndexAttribute : Attribute
    {
        public int Index { get; private set; }

        public IndexAttribute(int index)
        {
            Index = index;
        }
    }

    // The member is never written or read.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class IgnoreFormatAttribute : Attribute
    {
    }

    // An abstract base whose value is written as one of the listed subtypes, keyed by its [UnionKey] member.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public class UnionAttribute : Attribute
    {
        public Type[] SubTypes { get; private set; }

        public UnionAttribute(params Type[] subTypes)
        {
            SubTypes = subTypes ?? new Type[0];
        }
    }

    // The property whose value tells the union subtypes apart.
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class UnionKeyAttribute : Attribute
    {
    }
}
