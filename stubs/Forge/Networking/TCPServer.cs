// Stand-in for Forge Networking's TCPServer (library absent): hosts in-process (the local player owns its objects) and takes clients over loopback TCP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BeardedManStudios.Forge.Logging;

namespace BeardedManStudios.Forge.Networking
{
    public class TCPServer : NetWorker, IServer
    {
        private readonly int maxConnections;
        private readonly Dictionary<NetworkingPlayer, LoopbackConnection> connections = new Dictionary<NetworkingPlayer, LoopbackConnection>();
        private readonly List<NetworkingPlayer> disconnectQueue = new List<NetworkingPlayer>();
        private readonly Dictionary<string, DateTime> banExpiry = new Dictionary<string, DateTime>();
        private TcpListener listener;
        private int nextPlayerId;

        public List<string> BannedAddresses { get; set; } = new List<string>();
        public bool AcceptingConnections { get; private set; } = true;

        // The port actually listened on (useful when 0 asked the system for a free one).
        public ushort Port { get; private set; }

        public TCPServer(int maxConnections)
        {
            this.maxConnections = maxConnections;
            Me = new NetworkingPlayer(0, null, true, this);
            Players.Add(Me);
        }

        // Starts the session here, then listens for players on this machine at host:port.
        public void Connect(string host, ushort port)
        {
            IPAddress address = LoopbackConnection.Resolve(host);
            listener = new TcpListener(address, port);
            listener.Start();
            Port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            Me.Ip = address.ToString();
            IsBound = true;
            Go();
            TcpListener listening = listener;
            Thread accepter = new Thread(() => AcceptLoop(listening));
            accepter.IsBackground = true;
            accepter.Name = "Forge loopback listener";
            accepter.Start();
        }

        // Hosting with nobody else: everything stays in this process.
        public void Host()
        {
            IsBound = true;
            Go();
        }

        private void AcceptLoop(TcpListener listening)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listening.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                LoopbackConnection connection = new LoopbackConnection(client);
                uint id = (uint)Interlocked.Increment(ref nextPlayerId);
                connection.Player = new NetworkingPlayer(id, connection.RemoteAddress, false, this);
                inbound.Enqueue(new Inbound { Player = connection.Player, Opened = true, Connection = connection });
                connection.StartReading(
                    (c, frame) => inbound.Enqueue(new Inbound { Player = c.Player, Frame = frame }),
                    c => inbound.Enqueue(new Inbound { Player = c.Player, Closed = true, Connection = c }));
            }
        }

        protected override void OnOpened(Inbound item)
        {
            LoopbackConnection connection = (LoopbackConnection)item.Connection;
            NetworkingPlayer player = item.Player;
            if (!AcceptingConnections || Players.Count - 1 >= maxConnections || IsBanned(player.Ip))
            {
                BMSLog.Log("Refused " + player);
                connection.Close();
                return;
            }
            connections[player] = connection;
            Welcome(player);
        }

        protected override void OnClosed(Inbound item)
        {
            ClosePlayer(item.Player);
        }

        protected override void ClosePlayer(NetworkingPlayer player)
        {
            if (connections.TryGetValue(player, out LoopbackConnection connection))
            {
                connections.Remove(player);
                connection.Close();
            }
            Farewell(player);
        }

        protected override void Transmit(NetworkingPlayer to, byte[] frame)
        {
            if (to != null && connections.TryGetValue(to, out LoopbackConnection connection))
            {
                connection.Send(frame);
            }
        }

        public override void Disconnect(bool forced)
        {
            foreach (NetworkingPlayer player in connections.Keys.ToList())
            {
                if (!forced)
                {
                    SendDisconnect(player);
                }
                connections[player].Close();
            }
            connections.Clear();
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            Players.RemoveAll(p => p != Me);
            Stop();
        }

        // Forced: the player goes now; otherwise at the next CommitDisconnects.
        public void Disconnect(NetworkingPlayer player, bool forced)
        {
            if (player == null || player == Me)
            {
                return;
            }
            if (forced)
            {
                ClosePlayer(player);
            }
            else
            {
                SendDisconnect(player);
                if (!disconnectQueue.Contains(player))
                {
                    disconnectQueue.Add(player);
                }
            }
        }

        public void CommitDisconnects()
        {
            foreach (NetworkingPlayer player in disconnectQueue.ToList())
            {
                ClosePlayer(player);
            }
            disconnectQueue.Clear();
        }

        public void BanPlayer(ulong networkId, int minutes)
        {
            NetworkingPlayer player = Players.FirstOrDefault(p => p != Me && p.NetworkId == networkId);
            if (player == null)
            {
                return;
            }
            if (player.Ip != null)
            {
                if (!BannedAddresses.Contains(player.Ip))
                {
                    BannedAddresses.Add(player.Ip);
                }
                banExpiry[player.Ip] = DateTime.UtcNow.AddMinutes(minutes);
            }
            Disconnect(player, true);
        }

        public void StopAcceptingConnections()
        {
            AcceptingConnections = false;
        }

        public void StartAcceptingConnections()
        {
            AcceptingConnections = true;
        }

        private bool IsBanned(string address)
        {
            if (address == null || !BannedAddresses.Contains(address))
            {
                return false;
            }
            if (banExpiry.TryGetValue(address, out DateTime until) && until <= DateTime.UtcNow)
            {
                BannedAddresses.Remove(address);
                banExpiry.Remove(address);
                return false;
            }
            return true;
        }
    }
}
