// Stand-in for Steamworks.NET's sample SteamManager script (Steam absent): Initialized follows SteamAPI, so it is false here.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // True only once Steam has been started successfully; without a Steam client that never happens.
    public static bool Initialized
    {
        get { return Steamworks.SteamAPI.IsInitialized; }
    }
}
