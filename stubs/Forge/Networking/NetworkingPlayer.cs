// Stand-in for Forge Networking's NetworkingPlayer (library absent): one peer of a session, known by its network id.
namespace BeardedManStudios.Forge.Networking
{
    public class NetworkingPlayer
    {
        public uint NetworkId { get; private set; }
        public string Ip { get; internal set; }
        public bool IsHost { get; private set; }
        public string Name { get; set; }
        public bool Connected { get; internal set; }
        public NetWorker Networker { get; private set; }

        public NetworkingPlayer(uint networkId, string ip, bool isHost, NetWorker networker)
        {
            NetworkId = networkId;
            Ip = ip;
            IsHost = isHost;
            Networker = networker;
            Connected = true;
        }

        public override string ToString()
        {
            return "Player " + NetworkId + (IsHost ? " (host)" : "") + (Ip != null ? " " + Ip : "");
        }
    }
}
