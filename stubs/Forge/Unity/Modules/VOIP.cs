// Stand-in for Forge Networking's VOIP module (library absent): only its Quality setting is referenced (by generated formatters); no voice is carried.
namespace BeardedManStudios.Forge.Networking.Unity.Modules
{
    public static class VOIP
    {
        public enum Quality
        {
            Low,
            Medium,
            High
        }
    }
}
