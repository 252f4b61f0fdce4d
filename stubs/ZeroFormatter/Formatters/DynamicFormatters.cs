// Stand-in for ZeroFormatter's reflection formatters (library absent): lays out [ZeroFormattable] classes, structs and [Union] bases that have no generated formatter, in the generated layout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ZeroFormatter.Comparers;
using ZeroFormatter.Internal;
using ZeroFormatter.Segments;

namespace ZeroFormatter.Formatters
{
    // One [Index] member of a [ZeroFormattable] type, read and written through its own type's formatter.
    internal abstract class IndexedMember
    {
        public int Index;
        public string Name;
        public Type MemberType;
        public PropertyInfo Property;
        public FieldInfo Field;

        public object GetValue(object target)
        {
            return Property != null ? Property.GetValue(target) : Field.GetValue(target);
        }

        public void SetValue(object target, object value)
        {
            if (Property != null)
            {
                Property.SetValue(target, value);
            }
            else
            {
                Field.SetValue(target, value);
            }
        }

        public abstract int? FixedLength { get; }
        public abstract bool NoUseDirtyTracker { get; }

        // Writes the value at offset with its formatter; returns the bytes written.
        public abstract int Write(ref byte[] bytes, int offset, object value);

        // Writes the object-layout slot for this member (offset from startOffset), then the value.
        public abstract int WriteInObject(ref byte[] bytes, int startOffset, int offset, object value);

        public abstract object Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);

        public static List<IndexedMember> Collect(Type type, Type resolverType)
        {
            var byIndex = new SortedDictionary<int, IndexedMember>();
            var seen = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var current = type; current != null && current != typeof(object) && current != typeof(ValueType); current = current.BaseType)
            {
                foreach (var property in current.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Length != 0 || !seen.Add(property.Name))
                    {
                        continue;
                    }
                    Add(byIndex, type, property, null, property.PropertyType, resolverType);
                }
                foreach (var field in current.GetFields(flags))
                {
                    if (!seen.Add(field.Name))
                    {
                        continue;
                    }
                    Add(byIndex, type, null, field, field.FieldType, resolverType);
                }
            }
            return byIndex.Values.ToList();
        }

        static void Add(SortedDictionary<int, IndexedMember> byIndex, Type owner, PropertyInfo property, FieldInfo field, Type memberType, Type resolverType)
        {
            MemberInfo member = (MemberInfo)property ?? field;
            if (Attribute.IsDefined(member, typeof(IgnoreFormatAttribute), true))
            {
                return;
            }
            var index = (IndexAttribute)Attribute.GetCustomAttribute(member, typeof(IndexAttribute), true);
            if (index == null)
            {
                return;
            }
            if (index.Index < 0)
            {
                throw new InvalidOperationException("ZeroFormatter: " + owner.FullName + "." + member.Name + " has a negative index.");
            }
            if (byIndex.ContainsKey(index.Index))
            {
                throw new InvalidOperationException("ZeroFormatter: " + owner.FullName + " uses index " + index.Index + " twice (" + byIndex[index.Index].Name + ", " + member.Name + ").");
            }
            // Only a getter and a setter are checked here, for classes and structs alike. The
            // library also requires a class's indexed members to be virtual properties, because
            // its emitted segment overrides them, and it throws otherwise.
            if (property != null && (property.GetGetMethod(true) == null || property.GetSetMethod(true) == null))
            {
                throw new InvalidOperationException("ZeroFormatter: " + owner.FullName + "." + member.Name + " needs both a getter and a setter.");
            }
            var codec = (IndexedMember)Activator.CreateInstance(typeof(IndexedMember<,>).MakeGenericType(resolverType, memberType));
            codec.Index = index.Index;
            codec.Name = member.Name;
            codec.MemberType = memberType;
            codec.Property = property;
            codec.Field = field;
            byIndex.Add(index.Index, codec);
        }
    }

    internal sealed class IndexedMember<TTypeResolver, TMember> : IndexedMember
        where TTypeResolver : ITypeResolver, new()
    {
        public override int? FixedLength
        {
            get { return Formatter<TTypeResolver, TMember>.Default.GetLength(); }
        }

        public override bool NoUseDirtyTracker
        {
            get { return Formatter<TTypeResolver, TMember>.Default.NoUseDirtyTracker; }
        }

        public bool ReturnsUntrackedValues
        {
            get { return FormatterTraits.ReturnsUntrackedValues(Formatter<TTypeResolver, TMember>.Default); }
        }

        public override int Write(ref byte[] bytes, int offset, object value)
        {
            return Formatter<TTypeResolver, TMember>.Default.Serialize(ref bytes, offset, (TMember)value);
        }

        public override int WriteInObject(ref byte[] bytes, int startOffset, int offset, object value)
        {
            return ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, TMember>(ref bytes, startOffset, offset, Index, (TMember)value);
        }

        public override object Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return Formatter<TTypeResolver, TMember>.Default.Deserialize(ref bytes, offset, tracker, out byteSize);
        }
    }

    // A [ZeroFormattable] class without a generated formatter, in the object layout:
    // [int32 total size][int32 last index][int32 slot per index 0..last][values in index order].
    // A slot holds its value's offset from the object's first byte; 0 means no value (a skipped index).
    // Null is the int32 -1. When the code holds a generated segment class for the type ({Name}ObjectSegment<TTypeResolver>),
    // reads return that lazy segment; otherwise the object is built eagerly, and members the stored record lacks
    // (an older record, a skipped index) keep the value the type's constructor gives them.
    internal class DynamicObjectFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
        where T : class
    {
        List<IndexedMember> members;
        int lastIndex = -1;
        bool segmentLooked;
        ConstructorInfo segmentConstructor;

        void EnsureMembers()
        {
            if (members != null)
            {
                return;
            }
            var found = IndexedMember.Collect(typeof(T), typeof(TTypeResolver));
            lastIndex = found.Count == 0 ? -1 : found[found.Count - 1].Index;
            members = found;
        }

        ConstructorInfo SegmentConstructor
        {
            get
            {
                if (!segmentLooked)
                {
                    var definition = GeneratedCode.FindObjectSegment(typeof(T));
                    if (definition != null)
                    {
                        segmentConstructor = definition.MakeGenericType(typeof(TTypeResolver)).GetConstructor(new[] { typeof(DirtyTracker), typeof(ArraySegment<byte>) });
                    }
                    segmentLooked = true;
                }
                return segmentConstructor;
            }
        }

        public bool ReturnsUntrackedValues
        {
            get { return SegmentConstructor == null; }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, T value)
        {
            var segment = value as IZeroFormatterSegment;
            if (segment != null)
            {
                return segment.Serialize(ref bytes, offset);
            }
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            EnsureMembers();
            int startOffset = offset;
            int header = 8 + 4 * (lastIndex + 1);
            BinaryUtil.EnsureCapacity(ref bytes, startOffset, header);
            Array.Clear(bytes, startOffset, header);
            offset += header;
            foreach (var member in members)
            {
                offset += member.WriteInObject(ref bytes, startOffset, offset, member.GetValue(value));
            }
            return ObjectSegmentHelper.WriteSize(ref bytes, startOffset, offset, lastIndex);
        }

        public override T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            var segmentConstructor = SegmentConstructor;
            if (segmentConstructor != null)
            {
                try
                {
                    return (T)segmentConstructor.Invoke(new object[] { tracker, new ArraySegment<byte>(bytes, offset, byteSize) });
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            // When the code holds no generated segment class, this formatter builds the object
            // eagerly from the stored slots. The library instead emits a lazy segment type for the
            // class at run time, so its reads always return a segment.
            EnsureMembers();
            T result;
            try
            {
                result = (T)Activator.CreateInstance(typeof(T), true);
            }
            catch (MissingMethodException e)
            {
                throw new InvalidOperationException("ZeroFormatter: " + typeof(T).FullName + " needs a parameterless constructor.", e);
            }
            int binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, offset + 4);
            foreach (var member in members)
            {
                if (member.Index > binaryLastIndex)
                {
                    break;
                }
                int slot = BinaryUtil.ReadInt32(ref bytes, offset + 8 + 4 * member.Index);
                if (slot == 0)
                {
                    continue;
                }
                member.SetValue(result, member.Read(ref bytes, offset + slot, tracker, out int size));
            }
            return result;
        }
    }

    // A [ZeroFormattable] struct without a generated formatter: its [Index] members in index order, back to back,
    // no header and no null marker. Rebuilt through a constructor taking the members in index order when there is one.
    internal class DynamicStructFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
        where T : struct
    {
        List<IndexedMember> members;
        ConstructorInfo constructor;

        List<IndexedMember> Members
        {
            get
            {
                if (members == null)
                {
                    var found = IndexedMember.Collect(typeof(T), typeof(TTypeResolver));
                    var types = found.Select(m => m.MemberType).ToArray();
                    constructor = types.Length == 0 ? null : typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
                    members = found;
                }
                return members;
            }
        }

        public override int? GetLength()
        {
            int total = 0;
            foreach (var member in Members)
            {
                int? length = member.FixedLength;
                if (!length.HasValue)
                {
                    return null;
                }
                total += length.Value;
            }
            return total;
        }

        public override bool NoUseDirtyTracker
        {
            get { return Members.All(m => m.NoUseDirtyTracker); }
        }

        public override int Serialize(ref byte[] bytes, int offset, T value)
        {
            object boxed = value;
            int start = offset;
            foreach (var member in Members)
            {
                offset += member.Write(ref bytes, offset, member.GetValue(boxed));
            }
            return offset - start;
        }

        public override T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            var list = Members;
            var values = new object[list.Count];
            int start = offset;
            for (int i = 0; i < list.Count; i++)
            {
                values[i] = list[i].Read(ref bytes, offset, tracker, out int size);
                offset += size;
            }
            byteSize = offset - start;
            // With no constructor whose parameters match the members' types in index order, this
            // code falls back to setting each member on a boxed default(T). The library throws for
            // a struct that lacks such a full constructor.
            if (constructor != null)
            {
                return (T)constructor.Invoke(values);
            }
            object boxed = default(T);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetValue(boxed, values[i]);
            }
            return (T)boxed;
        }
    }

    // One subtype of a union, typed so its own formatter is used.
    internal abstract class UnionCase<TTypeResolver, TBase>
        where TTypeResolver : ITypeResolver, new()
    {
        public Type SubType;
        public object Key;

        public abstract int Write(ref byte[] bytes, int offset, TBase value);
        public abstract TBase Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);
        public abstract bool ReturnsUntrackedValues { get; }
    }

    internal sealed class UnionCase<TTypeResolver, TBase, TSub> : UnionCase<TTypeResolver, TBase>
        where TTypeResolver : ITypeResolver, new()
        where TSub : TBase
    {
        public override int Write(ref byte[] bytes, int offset, TBase value)
        {
            return Formatter<TTypeResolver, TSub>.Default.Serialize(ref bytes, offset, (TSub)value);
        }

        public override TBase Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return Formatter<TTypeResolver, TSub>.Default.Deserialize(ref bytes, offset, tracker, out byteSize);
        }

        public override bool ReturnsUntrackedValues
        {
            get { return FormatterTraits.ReturnsUntrackedValues(Formatter<TTypeResolver, TSub>.Default); }
        }
    }

    // The union key's type, typed so its formatter and equality comparer are used.
    internal abstract class UnionKeyCodec
    {
        public abstract int Write(ref byte[] bytes, int offset, object key);
        public abstract object Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);
        public abstract bool KeyEquals(object x, object y);
    }

    internal sealed class UnionKeyCodec<TTypeResolver, TKey> : UnionKeyCodec
        where TTypeResolver : ITypeResolver, new()
    {
        public override int Write(ref byte[] bytes, int offset, object key)
        {
            return Formatter<TTypeResolver, TKey>.Default.Serialize(ref bytes, offset, (TKey)key);
        }

        public override object Read(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            return Formatter<TTypeResolver, TKey>.Default.Deserialize(ref bytes, offset, tracker, out byteSize);
        }

        public override bool KeyEquals(object x, object y)
        {
            return ZeroFormatterEqualityComparer<TKey>.Default.Equals((TKey)x, (TKey)y);
        }
    }

    // A [Union] base without a generated formatter: [int32 size including this prefix, or -1 for null][key][subtype value].
    // The key of each subtype is its [UnionKey] property on a new instance. A value of a subtype not listed, or a
    // stored key no subtype has, throws.
    internal class DynamicUnionFormatter<TTypeResolver, T> : Formatter<TTypeResolver, T>, IUntrackedValueFormatter
        where TTypeResolver : ITypeResolver, new()
        where T : class
    {
        PropertyInfo keyProperty;
        UnionKeyCodec keyCodec;
        List<UnionCase<TTypeResolver, T>> cases;

        void EnsureCases()
        {
            if (cases != null)
            {
                return;
            }
            var union = (UnionAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(UnionAttribute), false);
            keyProperty = FindKeyProperty(typeof(T));
            if (keyProperty == null)
            {
                throw new InvalidOperationException("ZeroFormatter: union " + typeof(T).FullName + " has no [UnionKey] property.");
            }
            keyCodec = (UnionKeyCodec)Activator.CreateInstance(typeof(UnionKeyCodec<,>).MakeGenericType(typeof(TTypeResolver), keyProperty.PropertyType));
            var found = new List<UnionCase<TTypeResolver, T>>();
            foreach (var subType in union.SubTypes)
            {
                if (!typeof(T).IsAssignableFrom(subType))
                {
                    throw new InvalidOperationException("ZeroFormatter: " + subType.FullName + " is not a subtype of union " + typeof(T).FullName + ".");
                }
                var unionCase = (UnionCase<TTypeResolver, T>)Activator.CreateInstance(typeof(UnionCase<,,>).MakeGenericType(typeof(TTypeResolver), typeof(T), subType));
                unionCase.SubType = subType;
                unionCase.Key = keyProperty.GetValue(Activator.CreateInstance(subType, true));
                found.Add(unionCase);
            }
            cases = found;
        }

        static PropertyInfo FindKeyProperty(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var property in type.GetProperties(flags))
            {
                if (Attribute.IsDefined(property, typeof(UnionKeyAttribute), true))
                {
                    return property;
                }
            }
            foreach (var contract in type.GetInterfaces())
            {
                foreach (var property in contract.GetProperties())
                {
                    if (Attribute.IsDefined(property, typeof(UnionKeyAttribute), true))
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        public bool ReturnsUntrackedValues
        {
            get
            {
                EnsureCases();
                return cases.Any(c => c.ReturnsUntrackedValues);
            }
        }

        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, T value)
        {
            if (value == null)
            {
                return BinaryUtil.WriteInt32(ref bytes, offset, -1);
            }
            EnsureCases();
            UnionCase<TTypeResolver, T> match = null;
            foreach (var unionCase in cases)
            {
                if (unionCase.SubType.IsInstanceOfType(value))
                {
                    match = unionCase;
                    break;
                }
            }
            if (match == null)
            {
                throw new Exception("Unknown subtype of Union:" + value.GetType().FullName);
            }
            int start = offset;
            BinaryUtil.EnsureCapacity(ref bytes, offset, 4);
            offset += 4;
            offset += keyCodec.Write(ref bytes, offset, keyProperty.GetValue(value));
            offset += match.Write(ref bytes, offset, value);
            BinaryUtil.WriteInt32(ref bytes, start, offset - start);
            return offset - start;
        }

        public override T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            EnsureCases();
            object key = keyCodec.Read(ref bytes, offset + 4, tracker, out int keySize);
            foreach (var unionCase in cases)
            {
                if (keyCodec.KeyEquals(key, unionCase.Key))
                {
                    return unionCase.Read(ref bytes, offset + 4 + keySize, tracker, out int size);
                }
            }
            throw new Exception("Unknown unionKey type of Union: " + key);
        }
    }
}
