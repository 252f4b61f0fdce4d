/*
 * Pairs a Steam ID with its list row and a NextUpdate value.
 */
using Steamworks;
using TMPro;

namespace ForgeSteamworksNETExample {
    internal class ServerListItemData {
        public CSteamID SteamId;
        public ServerListEntry ListItem;
        public float NextUpdate = 0;
    }
}
