/*
 * Holds references to the text labels that one server-list row fills in.
 */
using TMPro;
using UnityEngine;

namespace ForgeSteamworksNETExample {
    public class ServerListEntry : MonoBehaviour {
		
		public TMP_Text serverName;
		public TMP_Text access;
		public TMP_Text playerCount;
		public TMP_Text pingTime;
		public TMP_Text gameType;
		public TMP_Text gameMode;
	}
}
