// Stand-in for Forge Networking's TCPClient (library absent): joins a host on this machine over loopback TCP.
using System.Net;
using System.Net.Sockets;

namespace BeardedManStudios.Forge.Networking
{
    public class TCPClient : NetWorker, IClient
    {
        private LoopbackConnection connection;

        public NetworkingPlayer Server { get; private set; }

        public TCPClient()
        {
        }

        // The host and port come from the caller's settings; the client is bound once the server accepts it.
        public void Connect(string host, ushort port)
        {
            IPAddress address = LoopbackConnection.Resolve(host);
            TcpClient client = new TcpClient(address.AddressFamily);
            client.Connect(address, port);
            connection = new LoopbackConnection(client);
            Server = FindPlayer(0);
            Server.Ip = address.ToString();
            Go();
            connection.StartReading(
                (c, frame) => inbound.Enqueue(new Inbound { Player = Server, Frame = frame }),
                c => inbound.Enqueue(new Inbound { Player = Server, Closed = true }));
        }

        protected override void OnClosed(Inbound item)
        {
            Disconnect(true);
        }

        protected override void Transmit(NetworkingPlayer to, byte[] frame)
        {
            if (connection != null)
            {
                connection.Send(frame);
            }
        }

        public override void Disconnect(bool forced)
        {
            if (connection == null)
            {
                return;
            }
            if (!forced)
            {
                SendDisconnect(Server);
            }
            connection.Close();
            connection = null;
            Players.Clear();
            Stop();
        }
    }
}
