// Stand-in for the DarkTonic.MasterAudio namespace (Master Audio, absent): src only imports it and plays nothing through it.
namespace DarkTonic.MasterAudio
{
    internal static class MasterAudioPlaceholder
    {
    }
}
