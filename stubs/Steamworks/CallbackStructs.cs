// Stand-in for Steamworks.NET's callback data structs (Steam absent): plain values that Steam would fill in.
namespace Steamworks
{
    // Sent when the current user's stats arrive; src reads no field of it.
    public struct UserStatsReceived_t
    {
    }

    // Sent when the user accepts a lobby invite from a friend; src reads the lobby id.
    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }
}
