using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The session's prefabs: the NetworkManager with its prefab lists (a network object's create
    /// code is its prefab's index there, so host and clients build the same lists) and the world
    /// object that carries world time, progress flags and money.
    /// </summary>
    public static class NetworkPrefabs
    {
        public static GameObject NetworkManager(GameObject playerInfoPanel)
        {
            using (Engine.Build())
            {
                GameObject go = Engine.Prefab("NetworkManager");
                NetworkManager manager = go.AddComponent<NetworkManager>();
                manager.PlayerInfoPanelNetworkObject = new[] { playerInfoPanel };
                manager.WorldNetworkObject = new[] { World() };
                return go;
            }
        }

        public static GameObject World()
        {
            using (Engine.Build())
            {
                GameObject go = Engine.Prefab("NetworkWorld");
                go.AddComponent<NetworkWorld>();
                return go;
            }
        }
    }
}
