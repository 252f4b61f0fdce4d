// Stand-in for Steamworks.NET's SteamAPI (Steam absent): no Steam client runs here, so start-up fails.
namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool initialized;

        // True once Init has succeeded; never here, since no Steam client can be reached.
        internal static bool IsInitialized
        {
            get { return initialized; }
        }

        public static bool Init()
        {
            initialized = SteamClientIsRunning();
            if (!initialized)
            {
                // The real library says so on standard output too.
                System.Console.WriteLine("[S_API FAIL] SteamAPI_Init() failed; SteamAPI_IsSteamRunning() failed.");
            }
            return initialized;
        }

        // The real library talks to a running Steam client; this machine has none.
        private static bool SteamClientIsRunning()
        {
            return false;
        }
    }
}
