using System;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The native (non-Steam) multiplayer menu. It hosts a session with TCPServer or joins one
    /// with TCPClient at the address and port named by the WISH_HOST and WISH_PORT environment
    /// variables (127.0.0.1 and 15937 when unset), then starts the NetworkManager and opens the
    /// lobby with this player's panel in it.
    /// </summary>
    public class MultiplayerMenu : MonoBehaviour
    {
        private const string DefaultHost = "127.0.0.1";
        private const ushort DefaultPort = 15937;

        /// <summary>
        /// How many players may join besides the host.
        /// </summary>
        private const int MaxConnections = 3;

        /// <summary>
        /// The NetworkManager prefab, with the prefab lists of every network object.
        /// </summary>
        public GameObject networkManager;

        private NetWorker _networker;

        private static string HostAddress
        {
            get
            {
                string host = Environment.GetEnvironmentVariable("WISH_HOST");
                return string.IsNullOrEmpty(host) ? DefaultHost : host;
            }
        }

        private static ushort HostPort
        {
            get
            {
                return ushort.TryParse(Environment.GetEnvironmentVariable("WISH_PORT"), out ushort port) ? port : DefaultPort;
            }
        }

        public void HostServer()
        {
            TCPServer server = new TCPServer(MaxConnections);
            try
            {
                server.Connect(HostAddress, HostPort);
            }
            catch (Exception e)
            {
                Debug.LogError("Could not host at " + HostAddress + ":" + HostPort + ": " + e.Message);
                return;
            }

            Debug.Log("Hosting at " + HostAddress + ":" + server.Port);
            Connected(server);
        }

        /// <summary>
        /// Joins the host; the lobby opens once the host has accepted this player.
        /// </summary>
        public void Connect()
        {
            TCPClient client = new TCPClient();
            client.serverAccepted += Connected;
            try
            {
                client.Connect(HostAddress, HostPort);
            }
            catch (Exception e)
            {
                client.serverAccepted -= Connected;
                Debug.LogError("Could not connect to " + HostAddress + ":" + HostPort + ": " + e.Message);
                return;
            }

            Debug.Log("Connecting to " + HostAddress + ":" + HostPort);
        }

        private void Connected(NetWorker networker)
        {
            _networker = networker;

            if (!SingletonBehaviour<NetworkGameManager>.Instance)
            {
                GameObject holder = new GameObject("Network Game Manager");
                holder.AddComponent<NetworkGameManager>();
                DontDestroyOnLoad(holder);
            }

            NetworkManager manager = Instantiate(networkManager).GetComponent<NetworkManager>();
            manager.Initialize(networker);

            // Panels of the other players arrive as network objects and join the list too.
            networker.objectCreated += OnObjectCreated;

            MainMenuController.Instance.LoadLobbyMenu();
            PlaceInLobby(manager.InstantiatePlayerInfoPanel());
        }

        private void OnObjectCreated(NetworkObject obj)
        {
            if (obj.AttachedBehavior is PlayerInfoPanelBehavior panel && panel)
            {
                PlaceInLobby(panel);
            }
        }

        private static void PlaceInLobby(PlayerInfoPanelBehavior panel)
        {
            panel.transform.SetParent(MainMenuController.Instance.playerList, false);
        }

        private void OnDestroy()
        {
            if (_networker != null)
            {
                _networker.objectCreated -= OnObjectCreated;
            }
        }
    }
}
