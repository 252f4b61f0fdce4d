using System;
using System.Linq;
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
    /// lobby with this player's panel in it (a joiner's once the host's panel is there).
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
            // A joiner's own panel waits for the host's: a host that has started its game has no
            // panel left, and its world arriving takes the joiner into the game instead.
            if (networker.IsServer)
            {
                PlaceInLobby(manager.InstantiatePlayerInfoPanel());
            }
        }

        private void OnObjectCreated(NetworkObject obj)
        {
            // Only while the main menu is up and no game is starting here.
            if (!MainMenuController.Instance || GameManager.SceneTransitioning)
            {
                return;
            }

            if (obj.AttachedBehavior is PlayerInfoPanelBehavior panel && panel)
            {
                PlaceInLobby(panel);
                if (!_networker.IsServer && obj.Owner.IsHost)
                {
                    PlaceInLobby(NetworkManager.Instance.InstantiatePlayerInfoPanel());
                }
            }
            else if (obj.AttachedBehavior is WorldBehavior && !_networker.IsServer)
            {
                // The host's world exists once the host has started its game (its Start, or every
                // panel ready): the joiner starts too and waits for that world to load.
                MainMenuController.Instance.PlayGame();
            }
        }

        /// <summary>
        /// The lobby's Back: leaves the session (its panels go with it) and opens the home menu,
        /// so joining again opens one connection.
        /// </summary>
        public void Leave()
        {
            if (_networker != null)
            {
                _networker.objectCreated -= OnObjectCreated;
                _networker = null;
            }
            if (NetworkManager.Instance)
            {
                NetworkManager.Instance.Disconnect();
            }
            if (SingletonBehaviour<NetworkGameManager>.Instance)
            {
                Destroy(SingletonBehaviour<NetworkGameManager>.Instance.gameObject);
            }
            MainMenuController.Instance.HomeMenu();
        }

        private static void PlaceInLobby(PlayerInfoPanelBehavior panel)
        {
            panel.transform.SetParent(MainMenuController.Instance.playerList, false);
        }

        /// <summary>
        /// The lobby ends with the menu: the host removes every panel of the session, a joiner
        /// its own, so none is left on a game screen or sent to a later joiner.
        /// </summary>
        private void OnDestroy()
        {
            if (_networker != null)
            {
                _networker.objectCreated -= OnObjectCreated;
                foreach (NetworkObject panel in _networker.NetworkObjects.Values.OfType<PlayerInfoPanelNetworkObject>().ToList())
                {
                    if (_networker.IsServer || panel.IsOwner)
                    {
                        panel.Destroy();
                    }
                }
            }
        }
    }
}
