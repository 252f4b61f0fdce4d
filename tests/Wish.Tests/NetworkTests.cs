using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Wish.Tests
{
    public class NetworkTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));

        public NetworkTests()
        {
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            Environment.SetEnvironmentVariable("WISH_HOST", null);
            Environment.SetEnvironmentVariable("WISH_PORT", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static GameSave NewWorld()
        {
            GameSave save = new GameObject("GameSave").AddComponent<GameSave>();
            save.AddNewCharacter(new CharacterData { characterName = "Ana" });
            return save;
        }

        // The clock the world time runs on; it shows the time in a text.
        static DayCycle NewDayCycle()
        {
            using (Engine.Build())
            {
                DayCycle dayCycle = new GameObject("DayCycle").AddComponent<DayCycle>();
                TextMeshProUGUI clock = new GameObject("Time").AddComponent<TextMeshProUGUI>();
                clock.transform.SetParent(dayCycle.transform);
                typeof(DayCycle).GetField("_timeTMP", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dayCycle, clock);
                return dayCycle;
            }
        }

        [Fact]
        public void WorldTimeFlagsAndMoneySentByTheHostsWorldReachTheClientsHandlers()
        {
            GameSave save = NewWorld();
            NewDayCycle().IncrementTime = false;
            new GameObject("Network Game Manager").AddComponent<NetworkGameManager>();
            TCPServer server = new TCPServer(3);
            server.Connect("127.0.0.1", 0);
            NetworkManager manager = Object.Instantiate(NetworkPrefabs.NetworkManager()).GetComponent<NetworkManager>();
            manager.Initialize(server);
            NetworkWorld hostWorld = Object.Instantiate(manager.WorldNetworkObject[0]).GetComponent<NetworkWorld>();
            hostWorld.Initialize(server);

            TCPClient client = new TCPClient();
            client.Connect("127.0.0.1", server.Port);
            NetworkWorld clientWorld = null;
            Assert.True(Engine.RunUntil(() => (clientWorld = Object.FindObjectsOfType<NetworkWorld>()
                .FirstOrDefault(w => w.networkObject != null && w.networkObject.Networker == client)) != null, 5));
            Assert.True(hostWorld.networkObject.IsOwner);
            Assert.False(clientWorld.networkObject.IsOwner);

            float rain = 0;
            string mayor = null;
            UnityEngine.Events.UnityAction<string, float> onFloat = (name, value) => rain = value;
            UnityEngine.Events.UnityAction<string, string> onString = (name, value) => mayor = value;
            GameSave.onSetProgressFloatWorld += onFloat;
            GameSave.onSetProgressStringWorld += onString;
            save.CurrentWorld.time = new DateTime(1, 1, 9, 14, 30, 0, DateTimeKind.Utc);
            int coins = save.CurrentWorld.coins;
            hostWorld.SendAddCoinsRPC(7, 50);
            hostWorld.SendAddOrbsRPC(7, 3);
            hostWorld.SendAddTicketsRPC(7, 2);
            hostWorld.SendSetProgressBoolWorldRPC("BridgeFixed", true);
            hostWorld.SendSetProgressFloatWorldRPC("Rain", 0.5f);
            hostWorld.SendSetProgressStringWorldRPC("Mayor", "Ana");
            hostWorld.SendSetProgressIntWorldRPC("Bells", 4);
            Assert.True(Engine.RunUntil(() => save.GetProgressIntWorld("Bells") == 4 && clientWorld.networkObject.hour == 14, 5));

            // Sent to the others only, each change is applied once, by the client's handler.
            Assert.Equal(coins + 50, save.CurrentWorld.coins);
            Assert.Equal(3, save.CurrentWorld.orbs);
            Assert.Equal(2, save.CurrentWorld.tickets);
            Assert.True(save.GetProgressBoolWorld("BridgeFixed"));
            GameSave.onSetProgressFloatWorld -= onFloat;
            GameSave.onSetProgressStringWorld -= onString;
            Assert.Equal(0.5f, rain);
            Assert.Equal("Ana", mayor);
            Assert.Equal(new[] { 9, 14, 30 }, new[] { clientWorld.networkObject.day, clientWorld.networkObject.hour, clientWorld.networkObject.minute });
            client.Disconnect(false);
        }

        [Fact]
        public void JoiningWhereNoHostListensFailsCleanly()
        {
            Environment.SetEnvironmentVariable("WISH_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("WISH_PORT", FreePort().ToString());
            MultiplayerMenu menu = new GameObject("Native Connect").AddComponent<MultiplayerMenu>();
            menu.networkManager = NetworkPrefabs.NetworkManager();

            menu.Connect();
            Engine.Run(0.5f);

            Assert.False(NetworkManager.Instance);
            Assert.False(SingletonBehaviour<NetworkGameManager>.Instance);
        }
    }
}
