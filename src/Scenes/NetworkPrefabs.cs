using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The session's prefabs: the NetworkManager with its prefab lists (a network object's create
    /// code is its prefab's index there, so host and clients build the same lists), the copy of
    /// another machine's player, the world object that carries world time, progress flags
    /// and money, and the dropped items, fish and enemies the session spawns.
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
                manager.PlayerNetworkObject = new[] { RemotePlayer() };
                manager.WorldNetworkObject = new[] { World() };
                // Pickup.Spawn asks for prefab 0; fish go by their index in the pond's fish list; the
                // slime a wild area of the host's starts with comes as prefab 0.
                manager.PickupNetworkObject = new[] { PlayerScene.BuildPickupPrefab() };
                manager.FishNetworkObject = new[] { Networked<NetworkFish>(ForestScene.FishPrefab().gameObject) };
                manager.EnemyNetworkObject = new[] { Networked<NetworkEnemy>(CombatPrefabs.Enemy("Slime", 2001).gameObject) };
                return go;
            }
        }

        /// <summary>
        /// Another machine's player as seen here: it follows the position and facing its owner
        /// sends.
        /// </summary>
        public static GameObject RemotePlayer()
        {
            using (Engine.Build())
            {
                GameObject go = Engine.Prefab("RemotePlayer");
                go.tag = "Player";
                go.AddComponent<Player>();
                GameObject graphics = new GameObject("Graphics");
                graphics.transform.SetParent(go.transform, false);
                graphics.AddComponent<SpriteRenderer>();
                go.AddComponent<NetworkPlayer>();
                return go;
            }
        }

        /// <summary>
        /// A fish or enemy prefab that also carries the behaviour sending its state to the session.
        /// </summary>
        private static GameObject Networked<T>(GameObject prefab) where T : NetworkBehavior
        {
            prefab.AddComponent<T>();
            return prefab;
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
