// Stand-in for Steamworks.NET's SteamUserStats (Steam absent): stats cannot be requested without a running Steam client.
namespace Steamworks
{
    public static class SteamUserStats
    {
        // The request is sent only when Steam has started; here it never has, so nothing is sent.
        public static bool RequestCurrentStats()
        {
            return SteamAPI.IsInitialized;
        }
    }
}
