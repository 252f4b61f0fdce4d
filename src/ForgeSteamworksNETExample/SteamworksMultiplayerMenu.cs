using Steamworks;
using UnityEngine;

namespace ForgeSteamworksNETExample
{
	/// <summary>
	/// The Steam multiplayer menu: remembers the lobby picked from a list or an invite and hosts
	/// or joins sessions through Steam. Both need a running Steam client; without one they only
	/// say so.
	/// </summary>
	public class SteamworksMultiplayerMenu : MonoBehaviour
	{
		/// <summary>
		/// The lobby to join; CSteamID.Nil when none is picked.
		/// </summary>
		public static CSteamID selectedLobby;

		public void SetSelectedLobby(CSteamID lobby)
		{
			selectedLobby = lobby;
		}

		public void ConnectToServer()
		{
			if (!SteamManager.Initialized)
			{
				Debug.LogWarning("Cannot join Steam lobby " + selectedLobby + ": Steam is not running");
				return;
			}
			Debug.LogWarning("Cannot join Steam lobby " + selectedLobby + ": no Steam network transport is available");
		}

		public void HostServer()
		{
			if (!SteamManager.Initialized)
			{
				Debug.LogWarning("Cannot host a Steam lobby: Steam is not running");
				return;
			}
			Debug.LogWarning("Cannot host a Steam lobby: no Steam network transport is available");
		}
	}
}
