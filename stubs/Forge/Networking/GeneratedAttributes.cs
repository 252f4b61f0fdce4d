// Stand-in for Forge Networking's code-generator attributes (library absent): they only carry the generator's data.
using System;

namespace BeardedManStudios.Forge.Networking.Generated
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratedInterpolAttribute : Attribute
    {
        public string JsonData { get; private set; }

        public GeneratedInterpolAttribute(string jsonData)
        {
            JsonData = jsonData;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ForgeGeneratedFieldAttribute : Attribute
    {
    }
}
