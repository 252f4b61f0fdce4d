// Stand-in for ZeroFormatter's formatter lookup and registration (library absent): finds generated formatters in the loaded code and picks built-in or reflection ones.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ZeroFormatter.Segments;

namespace ZeroFormatter.Formatters
{
    // The generated code (classes like ZeroFormatter.DynamicObjectSegments.Wish.FenceDataFormatter<TTypeResolver>)
    // is found by reflection over every loaded assembly that is, or refers to, this runtime's assembly, so nothing
    // needs registering. Found: formatter classes deriving from Formatter<TTypeResolver, X> (open over the resolver,
    // or closed), lazy segment classes ({Name}ObjectSegment<TTypeResolver> : X, IZeroFormatterSegment, with a
    // (DirtyTracker, ArraySegment<byte>) constructor), and equality comparers in ZeroFormatter.DynamicObjectSegments.*.
    internal static class GeneratedCode
    {
        static readonly object gate = new object();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static readonly Dictionary<Type, Type> openFormatters = new Dictionary<Type, Type>();
        static readonly Dictionary<KeyValuePair<Type, Type>, Type> closedFormatters = new Dictionary<KeyValuePair<Type, Type>, Type>();
        static readonly Dictionary<Type, Type> objectSegments = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, Type> comparers = new Dictionary<Type, Type>();

        // A generated formatter type for T closed over the resolver, or null.
        public static Type FindFormatter(Type resolverType, Type type)
        {
            lock (gate)
            {
                Refresh();
                Type found;
                if (closedFormatters.TryGetValue(new KeyValuePair<Type, Type>(resolverType, type), out found))
                {
                    return found;
                }
                if (openFormatters.TryGetValue(type, out found))
                {
                    return found.MakeGenericType(resolverType);
                }
                return null;
            }
        }

        // The generic definition of the generated segment class for type, or null.
        public static Type FindObjectSegment(Type type)
        {
            lock (gate)
            {
                Refresh();
                Type found;
                return objectSegments.TryGetValue(type, out found) ? found : null;
            }
        }

        public static Type FindComparer(Type type)
        {
            lock (gate)
            {
                Refresh();
                Type found;
                return comparers.TryGetValue(type, out found) ? found : null;
            }
        }

        static void Refresh()
        {
            var runtime = typeof(GeneratedCode).Assembly;
            string runtimeName = runtime.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!scanned.Add(assembly))
                {
                    continue;
                }
                if (assembly != runtime && !RefersTo(assembly, runtimeName))
                {
                    continue;
                }
                foreach (var type in TypesOf(assembly))
                {
                    Inspect(type);
                }
            }
        }

        static bool RefersTo(Assembly assembly, string name)
        {
            try
            {
                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    if (reference.Name == name)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                var loaded = new List<Type>();
                foreach (var type in e.Types)
                {
                    if (type != null)
                    {
                        loaded.Add(type);
                    }
                }
                return loaded;
            }
        }

        static void Inspect(Type type)
        {
            try
            {
                if (!type.IsClass || type.IsAbstract || type.Namespace == typeof(GeneratedCode).Namespace)
                {
                    return;
                }
                InspectFormatter(type);
                InspectSegment(type);
                InspectComparer(type);
            }
            catch (TypeLoadException)
            {
            }
            catch (System.IO.FileNotFoundException)
            {
            }
        }

        static void InspectFormatter(Type type)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (!baseType.IsGenericType || baseType.GetGenericTypeDefinition() != typeof(Formatter<,>))
                {
                    continue;
                }
                var arguments = baseType.GetGenericArguments();
                var target = arguments[1];
                if (type.IsGenericTypeDefinition)
                {
                    var parameters = type.GetGenericArguments();
                    if (parameters.Length == 1 && arguments[0] == parameters[0] && !target.ContainsGenericParameters && !openFormatters.ContainsKey(target))
                    {
                        openFormatters.Add(target, type);
                    }
                }
                else if (!type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var key = new KeyValuePair<Type, Type>(arguments[0], target);
                    if (!closedFormatters.ContainsKey(key))
                    {
                        closedFormatters.Add(key, type);
                    }
                }
                return;
            }
        }

        static void InspectSegment(Type type)
        {
            if (!type.IsGenericTypeDefinition || type.GetGenericArguments().Length != 1 || !typeof(IZeroFormatterSegment).IsAssignableFrom(type))
            {
                return;
            }
            var target = type.BaseType;
            if (target == null || target == typeof(object) || target.ContainsGenericParameters)
            {
                return;
            }
            bool hasConstructor = false;
            foreach (var constructor in type.GetConstructors())
            {
                var parameters = constructor.GetParameters();
                if (parameters.Length == 2 && parameters[0].ParameterType == typeof(DirtyTracker) && parameters[1].ParameterType == typeof(ArraySegment<byte>))
                {
                    hasConstructor = true;
                }
            }
            if (hasConstructor && !objectSegments.ContainsKey(target))
            {
                objectSegments.Add(target, type);
            }
        }

        static void InspectComparer(Type type)
        {
            if (type.IsGenericTypeDefinition || type.Namespace == null || !type.Namespace.StartsWith("ZeroFormatter.DynamicObjectSegments", StringComparison.Ordinal)
                || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return;
            }
            foreach (var contract in type.GetInterfaces())
            {
                if (contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(IEqualityComparer<>))
                {
                    var target = contract.GetGenericArguments()[0];
                    if (!comparers.ContainsKey(target))
                    {
                        comparers.Add(target, type);
                    }
                }
            }
        }
    }

    // Picks the formatter for T, in this order: what the resolver answers; a generated formatter; a built-in one
    // (primitives, string, enums, nullables, DateTime, TimeSpan, KeyTuple, byte[], arrays, List, IList,
    // Dictionary, IDictionary); the reflection layout of a [Union] base, a [ZeroFormattable] class or struct.
    internal static class FormatterResolver
    {
        public static Formatter<TTypeResolver, T> Resolve<TTypeResolver, T>()
            where TTypeResolver : ITypeResolver, new()
        {
            var type = typeof(T);
            var resolver = new TTypeResolver();
            var answered = resolver.ResolveFormatter(type);
            if (answered != null)
            {
                var typed = answered as Formatter<TTypeResolver, T>;
                if (typed == null)
                {
                    throw new InvalidOperationException("ZeroFormatter: " + resolver.GetType().FullName + " answered " + answered.GetType().FullName + " for " + type.FullName + ", which is not a Formatter<" + typeof(TTypeResolver).Name + ", " + type.Name + ">.");
                }
                return typed;
            }
            if (!resolver.IsUseBuiltinSerializer)
            {
                throw NoFormatter(type);
            }
            var generated = GeneratedCode.FindFormatter(typeof(TTypeResolver), type);
            if (generated != null)
            {
                return (Formatter<TTypeResolver, T>)Create(generated);
            }
            var builtin = CreateBuiltin(typeof(TTypeResolver), type);
            if (builtin != null)
            {
                return (Formatter<TTypeResolver, T>)builtin;
            }
            throw NoFormatter(type);
        }

        static Exception NoFormatter(Type type)
        {
            return new InvalidOperationException("ZeroFormatter: no formatter for " + type.FullName + ". Mark it [ZeroFormattable] with [Index] members, or [Union] for an abstract base.");
        }

        // Creates a formatter, letting an exception thrown by its constructor surface as itself.
        static object Create(Type formatterType)
        {
            try
            {
                return Activator.CreateInstance(formatterType);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object Make(Type definition, params Type[] arguments)
        {
            return Create(definition.MakeGenericType(arguments));
        }

        static object CreateBuiltin(Type resolverType, Type type)
        {
            // Only the types checked from here down get a built-in formatter in this stub. Types
            // such as decimal, Guid, DateTimeOffset and KeyValuePair reach the final null and then
            // the no-formatter exception, whereas ZeroFormatter itself has built-in formatters for
            // them.
            if (type == typeof(bool)) return Make(typeof(BooleanFormatter<>), resolverType);
            if (type == typeof(byte)) return Make(typeof(ByteFormatter<>), resolverType);
            if (type == typeof(sbyte)) return Make(typeof(SByteFormatter<>), resolverType);
            if (type == typeof(short)) return Make(typeof(Int16Formatter<>), resolverType);
            if (type == typeof(ushort)) return Make(typeof(UInt16Formatter<>), resolverType);
            if (type == typeof(char)) return Make(typeof(CharFormatter<>), resolverType);
            if (type == typeof(int)) return Make(typeof(Int32Formatter<>), resolverType);
            if (type == typeof(uint)) return Make(typeof(UInt32Formatter<>), resolverType);
            if (type == typeof(long)) return Make(typeof(Int64Formatter<>), resolverType);
            if (type == typeof(ulong)) return Make(typeof(UInt64Formatter<>), resolverType);
            if (type == typeof(float)) return Make(typeof(SingleFormatter<>), resolverType);
            if (type == typeof(double)) return Make(typeof(DoubleFormatter<>), resolverType);
            if (type == typeof(string)) return Make(typeof(StringFormatter<>), resolverType);
            if (type == typeof(byte[])) return Make(typeof(ByteArrayFormatter<>), resolverType);
            if (type == typeof(DateTime)) return Make(typeof(DateTimeFormatter<>), resolverType);
            if (type == typeof(TimeSpan)) return Make(typeof(TimeSpanFormatter<>), resolverType);
            if (type.IsEnum) return Make(typeof(EnumFormatter<,>), resolverType, type);
            if (type.IsArray && type.GetArrayRank() == 1 && type == type.GetElementType().MakeArrayType())
            {
                return Make(typeof(ArrayFormatter<,>), resolverType, type.GetElementType());
            }
            if (type.IsGenericType)
            {
                var definition = type.GetGenericTypeDefinition();
                var arguments = type.GetGenericArguments();
                if (definition == typeof(Nullable<>)) return Make(typeof(NullableFormatter<,>), resolverType, arguments[0]);
                if (definition == typeof(KeyTuple<,>)) return Make(typeof(KeyTupleFormatter<,,>), resolverType, arguments[0], arguments[1]);
                if (definition == typeof(KeyTuple<,,>)) return Make(typeof(KeyTupleFormatter<,,,>), resolverType, arguments[0], arguments[1], arguments[2]);
                if (definition == typeof(List<>)) return Make(typeof(ListFormatter<,>), resolverType, arguments[0]);
                if (definition == typeof(IList<>)) return Make(typeof(InterfaceListFormatter<,>), resolverType, arguments[0]);
                if (definition == typeof(Dictionary<,>)) return Make(typeof(DictionaryFormatter<,,>), resolverType, arguments[0], arguments[1]);
                if (definition == typeof(IDictionary<,>)) return Make(typeof(InterfaceDictionaryFormatter<,,>), resolverType, arguments[0], arguments[1]);
            }
            if ((type.IsClass || type.IsInterface) && Attribute.IsDefined(type, typeof(UnionAttribute), false))
            {
                return Make(typeof(DynamicUnionFormatter<,>), resolverType, type);
            }
            if (Attribute.IsDefined(type, typeof(ZeroFormattableAttribute), false))
            {
                if (type.IsValueType)
                {
                    return Make(typeof(DynamicStructFormatter<,>), resolverType, type);
                }
                if (type.IsClass && !type.IsAbstract)
                {
                    return Make(typeof(DynamicObjectFormatter<,>), resolverType, type);
                }
            }
            return null;
        }
    }
}
