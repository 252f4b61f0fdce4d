// Stand-in for the Sirenix.Serialization namespace (Odin, absent): src only imports it, so it holds one placeholder type.
namespace Sirenix.Serialization
{
    internal static class SirenixSerializationPlaceholder
    {
    }
}
