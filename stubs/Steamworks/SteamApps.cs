// Stand-in for Steamworks.NET's SteamApps (Steam absent): no add-on is owned unless a test marks it so.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly HashSet<AppId_t> installedDlc = new HashSet<AppId_t>();

        // An add-on counts as installed only if a test said so; nothing in the game or the start marks one.
        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return installedDlc.Contains(appID);
        }

        // Stand-in only, for tests: mark an add-on as installed (true) or not installed (false).
        public static void SetDlcInstalledForTest(AppId_t appID, bool installed)
        {
            if (installed)
            {
                installedDlc.Add(appID);
            }
            else
            {
                installedDlc.Remove(appID);
            }
        }
    }
}
