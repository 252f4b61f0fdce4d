// Stand-in for ZeroFormatter's Formatter<TTypeResolver,T>, ITypeResolver and DefaultResolver (library absent): per-type binary codecs, resolved once per type.
using System;
using System.Threading;

namespace ZeroFormatter.Formatters
{
    public interface ITypeResolver
    {
        // True: types the resolver does not answer get the built-in, generated or reflection formatters.
        bool IsUseBuiltinSerializer { get; }

        // A Formatter<TTypeResolver,T> for type, or null to leave it to the built-in lookup.
        object ResolveFormatter(Type type);
    }

    public class DefaultResolver : ITypeResolver
    {
        public bool IsUseBuiltinSerializer
        {
            get { return true; }
        }

        public object ResolveFormatter(Type type)
        {
            return null;
        }
    }

    public abstract class Formatter<TTypeResolver, T>
        where TTypeResolver : ITypeResolver, new()
    {
        static Formatter<TTypeResolver, T> defaultFormatter;
        static readonly object gate = new object();

        // The formatter for T: one registered with Register, else what the resolver answers, else a generated
        // formatter class found in the loaded code, else a built-in one, else the reflection layout of a
        // [ZeroFormattable]/[Union] type. Throws InvalidOperationException when none fits.
        public static Formatter<TTypeResolver, T> Default
        {
            get
            {
                var formatter = Volatile.Read(ref defaultFormatter);
                if (formatter != null)
                {
                    return formatter;
                }
                lock (gate)
                {
                    if (defaultFormatter == null)
                    {
                        Volatile.Write(ref defaultFormatter, FormatterResolver.Resolve<TTypeResolver, T>());
                    }
                    return defaultFormatter;
                }
            }
        }

        // Replaces the formatter used for T (what a generated initializer does for each generated class).
        public static void Register(Formatter<TTypeResolver, T> formatter)
        {
            if (formatter == null)
            {
                throw new ArgumentNullException(nameof(formatter));
            }
            Volatile.Write(ref defaultFormatter, formatter);
        }

        // Byte size of every value of T, or null when the size varies.
        public abstract int? GetLength();

        // Writes value at offset (growing bytes as needed) and returns the number of bytes written.
        public abstract int Serialize(ref byte[] bytes, int offset, T value);

        // Reads a value at offset; byteSize gets the number of bytes it occupies.
        public abstract T Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize);

        // True when values of T need no dirty tracking (immutable values, or structs made only of such).
        public virtual bool NoUseDirtyTracker
        {
            get { return false; }
        }
    }
}
