using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The players of a multiplayer session, keyed by the network id of the machine that owns
    /// each one. NetworkPlayer adds itself once its network object has started and removes
    /// itself when it goes.
    /// </summary>
    public class NetworkGameManager : SingletonBehaviour<NetworkGameManager>
    {
        public Dictionary<uint, Player> players = new Dictionary<uint, Player>();
        public Dictionary<uint, NetworkPlayer> networkPlayers = new Dictionary<uint, NetworkPlayer>();

        /// <summary>
        /// The component T on the player with this network id, or null when no such player is
        /// in the session.
        /// </summary>
        public static T FindByID<T>(uint id) where T : Component
        {
            if (Instance && Instance.networkPlayers.TryGetValue(id, out NetworkPlayer networkPlayer) && networkPlayer)
            {
                return networkPlayer.GetComponent<T>();
            }
            return null;
        }
    }
}
