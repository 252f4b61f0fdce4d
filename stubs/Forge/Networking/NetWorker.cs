// Stand-in for Forge Networking's NetWorker (library absent): a session end (server or client) that ids, creates, updates and routes network objects each frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeardedManStudios.Forge.Logging;
using BeardedManStudios.Forge.Networking.Frame;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking
{
    public abstract class NetWorker
    {
        protected enum MessageKind : byte
        {
            Accept = 1,
            Create = 2,
            CreateRequest = 3,
            Fields = 4,
            Rpc = 5,
            Disconnect = 6
        }

        protected sealed class Inbound
        {
            public NetworkingPlayer Player;
            public byte[] Frame;
            public bool Opened;
            public bool Closed;
            public object Connection;
        }

        private static readonly List<NetWorker> live = new List<NetWorker>();
        private static readonly Dictionary<int, Type> typesByIdentity = new Dictionary<int, Type>();

        protected readonly ConcurrentQueue<Inbound> inbound = new ConcurrentQueue<Inbound>();
        private readonly Dictionary<int, NetworkObject> pendingCreates = new Dictionary<int, NetworkObject>();
        private uint nextObjectId = 1;
        private int nextRequestToken = 1;

        public NetworkingPlayer Me { get; protected set; }
        public bool IsBound { get; protected set; }
        public List<NetworkingPlayer> Players { get; } = new List<NetworkingPlayer>();
        public Dictionary<uint, NetworkObject> NetworkObjects { get; } = new Dictionary<uint, NetworkObject>();

        public bool IsServer
        {
            get { return this is IServer; }
        }

        // Milliseconds of the frame clock, stamped on every update and call.
        public ulong Time
        {
            get { return (ulong)(UnityEngine.Time.unscaledTime * 1000f); }
        }

        /// <summary>
        /// These events are raised from the per-frame Pump, from Welcome, Farewell and Stop, and
        /// from the handlers Pump calls. Forge can raise such events on its own networking threads.
        /// Here, handlers run wherever Engine.Ticked and the Disconnect callers run.
        /// </summary>
        public event Action<NetworkingPlayer, NetWorker> playerConnected;
        public event Action<NetworkingPlayer, NetWorker> playerDisconnected;
        public event Action<NetWorker> serverAccepted;
        public event Action<NetworkObject> objectCreated;
        public event Action<NetWorker> disconnected;

        static NetWorker()
        {
            Engine.Ticked += PumpAll;
            Engine.Resetting += () =>
            {
                foreach (NetWorker networker in live.ToArray())
                {
                    networker.Disconnect(true);
                }
            };
        }

        protected NetWorker()
        {
        }

        public abstract void Disconnect(bool forced);

        // Writes one frame to one player (server) or to the server (client).
        protected abstract void Transmit(NetworkingPlayer to, byte[] frame);

        public NetworkingPlayer FindPlayer(uint networkId)
        {
            if (Me != null && Me.NetworkId == networkId)
            {
                return Me;
            }
            NetworkingPlayer found = Players.FirstOrDefault(p => p.NetworkId == networkId);
            if (found == null && !IsServer)
            {
                // A client learns of other players through the ids on what they send.
                found = new NetworkingPlayer(networkId, null, networkId == 0, this);
                Players.Add(found);
            }
            return found;
        }

        protected void Go()
        {
            if (!live.Contains(this))
            {
                live.Add(this);
            }
        }

        protected void Stop()
        {
            live.Remove(this);
            // Objects still waiting for the server's id end with the session too.
            foreach (NetworkObject obj in NetworkObjects.Values.Concat(pendingCreates.Values).ToList())
            {
                obj.MarkDestroyed();
            }
            NetworkObjects.Clear();
            pendingCreates.Clear();
            IsBound = false;
            disconnected?.Invoke(this);
        }

        internal void Adopt(NetworkObject obj)
        {
            obj.Owner = Me;
            if (IsServer)
            {
                obj.NetworkId = nextObjectId++;
                Register(obj);
            }
            else
            {
                obj.requestToken = nextRequestToken++;
                pendingCreates[obj.requestToken] = obj;
            }
        }

        internal void Register(NetworkObject obj)
        {
            obj.registered = true;
            NetworkObjects[obj.NetworkId] = obj;
        }

        internal void Unregister(NetworkObject obj)
        {
            if (NetworkObjects.TryGetValue(obj.NetworkId, out NetworkObject known) && known == obj)
            {
                NetworkObjects.Remove(obj.NetworkId);
            }
            pendingCreates.Remove(obj.requestToken);
        }

        // Called on the side that sends: runs the call here if it is a receiver, and passes it on.
        internal void RouteRpc(NetworkObject obj, byte methodId, Receivers receivers, byte[] args)
        {
            ulong time = Time;
            bool self = ReachesSender(obj, receivers);
            if (!obj.registered)
            {
                obj.outgoingUntilBound.Add(() => Transmit(null, RpcFrame(obj.NetworkId, methodId, receivers, args, Me, time)));
            }
            else if (IsServer)
            {
                ServerRoute(obj, methodId, receivers, args, Me, time);
            }
            else
            {
                Transmit(null, RpcFrame(obj.NetworkId, methodId, receivers, args, Me, time));
            }
            if (self)
            {
                obj.InvokeRpc(methodId, args, Me, time);
            }
        }

        private bool ReachesSender(NetworkObject obj, Receivers receivers)
        {
            switch (receivers)
            {
                case Receivers.All:
                case Receivers.AllBuffered:
                case Receivers.AllProximity:
                case Receivers.AllProximityGrid:
                    return true;
                case Receivers.Server:
                    return IsServer;
                case Receivers.Owner:
                    return obj.IsOwner;
                case Receivers.ServerAndOwner:
                    return IsServer || obj.IsOwner;
                default:
                    return false;
            }
        }

        /// <summary>
        /// AllProximity, OthersProximity and the two grid modes reach every player here, however
        /// far away they are. Forge limits these modes to players within its proximity distance.
        /// This stub keeps no positions to measure that distance.
        /// </summary>
        private static bool Reaches(NetworkObject obj, Receivers receivers, NetworkingPlayer player, bool playerIsServer)
        {
            switch (receivers)
            {
                case Receivers.All:
                case Receivers.AllBuffered:
                case Receivers.AllProximity:
                case Receivers.AllProximityGrid:
                case Receivers.Others:
                case Receivers.OthersBuffered:
                case Receivers.OthersProximity:
                case Receivers.OthersProximityGrid:
                    return true;
                case Receivers.Server:
                    return playerIsServer;
                case Receivers.Owner:
                    return obj.Owner == player;
                case Receivers.ServerAndOwner:
                    return playerIsServer || obj.Owner == player;
                default:
                    // Target and MessageGroup name players this stand-in is never given.
                    return false;
            }
        }

        // Server side: delivers a call from sender to every other receiver; the sender already ran it if it was one.
        private void ServerRoute(NetworkObject obj, byte methodId, Receivers receivers, byte[] args, NetworkingPlayer sender, ulong time)
        {
            byte[] frame = RpcFrame(obj.NetworkId, methodId, receivers, args, sender, time);
            foreach (NetworkingPlayer player in Players.ToList())
            {
                if (player != Me && player != sender && Reaches(obj, receivers, player, false))
                {
                    if (obj.announced)
                    {
                        Transmit(player, frame);
                    }
                    else
                    {
                        // Clients learn of the object at the end of this frame; the call follows it.
                        NetworkingPlayer target = player;
                        obj.outgoingUntilBound.Add(() => Transmit(target, frame));
                    }
                }
            }
            if (receivers == Receivers.AllBuffered || receivers == Receivers.OthersBuffered)
            {
                obj.rpcBuffer.Add(new NetworkObject.BufferedRpc { MethodId = methodId, Receivers = receivers, Args = args, Sender = sender });
            }
            if (sender != Me && Reaches(obj, receivers, Me, true))
            {
                obj.InvokeRpc(methodId, args, sender, time);
            }
        }

        private static void PumpAll()
        {
            foreach (NetWorker networker in live.ToArray())
            {
                networker.Pump();
            }
        }

        // One frame of work: read what arrived, announce new objects, send changed fields, interpolate.
        private void Pump()
        {
            while (inbound.TryDequeue(out Inbound item))
            {
                try
                {
                    if (item.Opened)
                    {
                        OnOpened(item);
                    }
                    else if (item.Closed)
                    {
                        OnClosed(item);
                    }
                    else
                    {
                        Receive(item.Player, item.Frame);
                    }
                }
                catch (Exception e)
                {
                    BMSLog.LogException(e.ToString());
                }
                if (!live.Contains(this))
                {
                    return;
                }
            }
            if (IsServer)
            {
                foreach (NetworkObject obj in NetworkObjects.Values.Where(o => !o.announced).ToList())
                {
                    obj.announced = true;
                    byte[] frame = CreateFrame(obj, obj.WriteFullPayload(), 0);
                    foreach (NetworkingPlayer player in Players.Where(p => p != Me).ToList())
                    {
                        Transmit(player, frame);
                    }
                    FlushOutgoing(obj);
                    objectCreated?.Invoke(obj);
                }
            }
            else if (IsBound)
            {
                foreach (NetworkObject obj in pendingCreates.Values.Where(o => !o.announced).ToList())
                {
                    obj.announced = true;
                    BMSByte body = Header(MessageKind.CreateRequest, Me, Time);
                    ObjectMapper.Instance.MapBytes(body, obj.requestToken, obj.UniqueIdentity, obj.CreateCode, obj.Metadata ?? new byte[0],
                        obj.WriteFullPayload());
                    Transmit(null, body.CompressBytes());
                }
            }
            ulong now = Time;
            foreach (NetworkObject obj in NetworkObjects.Values.ToList())
            {
                if (obj.IsOwner && obj.HasDirtyFields && now - obj.lastUpdate >= obj.UpdateInterval)
                {
                    obj.lastUpdate = now;
                    byte[] fields = obj.TakeDirtyFields();
                    byte[] frame = FieldsFrame(obj.NetworkId, fields, now);
                    if (IsServer)
                    {
                        foreach (NetworkingPlayer player in Players.Where(p => p != Me).ToList())
                        {
                            Transmit(player, frame);
                        }
                    }
                    else
                    {
                        Transmit(null, frame);
                    }
                }
                obj.InterpolateUpdate();
            }
        }

        protected virtual void OnOpened(Inbound item)
        {
        }

        protected virtual void OnClosed(Inbound item)
        {
        }

        // Server: a new player is in; it learns its id, then every object and the buffered calls.
        protected void Welcome(NetworkingPlayer player)
        {
            Players.Add(player);
            BMSByte accept = Header(MessageKind.Accept, Me, Time);
            ObjectMapper.Instance.MapBytes(accept, player.NetworkId);
            Transmit(player, accept.CompressBytes());
            foreach (NetworkObject obj in NetworkObjects.Values.Where(o => o.announced).OrderBy(o => o.NetworkId).ToList())
            {
                Transmit(player, CreateFrame(obj, obj.WriteFullPayload(), 0));
                foreach (NetworkObject.BufferedRpc call in obj.rpcBuffer.ToList())
                {
                    Transmit(player, RpcFrame(obj.NetworkId, call.MethodId, call.Receivers, call.Args, call.Sender, Time));
                }
            }
            playerConnected?.Invoke(player, this);
        }

        // Server: a player left; what it owned goes with it.
        protected void Farewell(NetworkingPlayer player)
        {
            if (!Players.Remove(player))
            {
                return;
            }
            player.Connected = false;
            foreach (NetworkObject obj in NetworkObjects.Values.Where(o => o.Owner == player).ToList())
            {
                obj.SendRpc(NetworkObject.RPC_DESTROY, Receivers.All);
            }
            playerDisconnected?.Invoke(player, this);
        }

        protected void SendDisconnect(NetworkingPlayer to)
        {
            Transmit(to, Header(MessageKind.Disconnect, Me, Time).CompressBytes());
        }

        private void Receive(NetworkingPlayer from, byte[] frame)
        {
            BMSByte data = new BMSByte().Append(frame);
            MessageKind kind = (MessageKind)ObjectMapper.Instance.Map<byte>(data);
            uint senderId = ObjectMapper.Instance.Map<uint>(data);
            ulong time = ObjectMapper.Instance.Map<ulong>(data);
            // A server trusts the connection, not the id written in the frame.
            NetworkingPlayer sender = IsServer ? from : FindPlayer(senderId);
            switch (kind)
            {
                case MessageKind.Accept:
                    ReceiveAccept(ObjectMapper.Instance.Map<uint>(data));
                    break;
                case MessageKind.Create:
                    ReceiveCreate(data, time);
                    break;
                case MessageKind.CreateRequest:
                    ReceiveCreateRequest(sender, data, time);
                    break;
                case MessageKind.Fields:
                    ReceiveFields(sender, data, time);
                    break;
                case MessageKind.Rpc:
                    ReceiveRpc(sender, data, time);
                    break;
                case MessageKind.Disconnect:
                    if (IsServer)
                    {
                        ClosePlayer(sender);
                    }
                    else
                    {
                        Disconnect(true);
                    }
                    break;
            }
        }

        protected virtual void ClosePlayer(NetworkingPlayer player)
        {
        }

        private void ReceiveAccept(uint myId)
        {
            Me = FindPlayer(myId);
            foreach (NetworkObject obj in pendingCreates.Values)
            {
                if (obj.Owner == null)
                {
                    obj.Owner = Me;
                }
            }
            IsBound = true;
            serverAccepted?.Invoke(this);
        }

        private void ReceiveCreate(BMSByte data, ulong time)
        {
            uint id = ObjectMapper.Instance.Map<uint>(data);
            int identity = ObjectMapper.Instance.Map<int>(data);
            uint ownerId = ObjectMapper.Instance.Map<uint>(data);
            int createCode = ObjectMapper.Instance.Map<int>(data);
            int token = ObjectMapper.Instance.Map<int>(data);
            byte[] metadata = ObjectMapper.Instance.Map<byte[]>(data);
            byte[] payload = ObjectMapper.Instance.Map<byte[]>(data);
            if (token != 0 && Me != null && ownerId == Me.NetworkId && pendingCreates.TryGetValue(token, out NetworkObject mine))
            {
                pendingCreates.Remove(token);
                mine.NetworkId = id;
                Register(mine);
                FlushOutgoing(mine);
                objectCreated?.Invoke(mine);
                return;
            }
            if (NetworkObjects.ContainsKey(id))
            {
                return;
            }
            FrameStream frame = new FrameStream(new BMSByte().Append(payload), time, FindPlayer(0))
            {
                OwnerId = ownerId,
                CreateCode = createCode,
                Metadata = metadata.Length == 0 ? null : metadata
            };
            Build(identity, id, frame, obj =>
            {
                obj.announced = true;
                objectCreated?.Invoke(obj);
            });
        }

        private void ReceiveCreateRequest(NetworkingPlayer sender, BMSByte data, ulong time)
        {
            int token = ObjectMapper.Instance.Map<int>(data);
            int identity = ObjectMapper.Instance.Map<int>(data);
            int createCode = ObjectMapper.Instance.Map<int>(data);
            byte[] metadata = ObjectMapper.Instance.Map<byte[]>(data);
            byte[] payload = ObjectMapper.Instance.Map<byte[]>(data);
            uint id = nextObjectId++;
            FrameStream frame = new FrameStream(new BMSByte().Append(payload), time, sender)
            {
                OwnerId = sender.NetworkId,
                CreateCode = createCode,
                Metadata = metadata.Length == 0 ? null : metadata
            };
            Build(identity, id, frame, obj =>
            {
                obj.announced = true;
                foreach (NetworkingPlayer player in Players.Where(p => p != Me).ToList())
                {
                    Transmit(player, CreateFrame(obj, payload, player == sender ? token : 0));
                }
                objectCreated?.Invoke(obj);
            });
        }

        private void ReceiveFields(NetworkingPlayer sender, BMSByte data, ulong time)
        {
            uint id = ObjectMapper.Instance.Map<uint>(data);
            byte[] fields = data.CompressBytes();
            if (!NetworkObjects.TryGetValue(id, out NetworkObject obj) || obj.IsOwner)
            {
                return;
            }
            if (IsServer)
            {
                // Only the owner writes an object's fields; the server passes them to everyone else.
                if (obj.Owner != sender)
                {
                    return;
                }
                byte[] frame = FieldsFrame(id, fields, time);
                foreach (NetworkingPlayer player in Players.Where(p => p != Me && p != sender).ToList())
                {
                    Transmit(player, frame);
                }
            }
            obj.ApplyDirtyFields(fields, time);
        }

        private void ReceiveRpc(NetworkingPlayer sender, BMSByte data, ulong time)
        {
            uint id = ObjectMapper.Instance.Map<uint>(data);
            byte methodId = ObjectMapper.Instance.Map<byte>(data);
            Receivers receivers = (Receivers)ObjectMapper.Instance.Map<byte>(data);
            byte[] args = data.CompressBytes();
            if (!NetworkObjects.TryGetValue(id, out NetworkObject obj))
            {
                return;
            }
            if (IsServer)
            {
                ServerRoute(obj, methodId, receivers, args, sender, time);
            }
            else
            {
                obj.InvokeRpc(methodId, args, sender, time);
            }
        }

        private static void FlushOutgoing(NetworkObject obj)
        {
            List<Action> sends = obj.outgoingUntilBound.ToList();
            obj.outgoingUntilBound.Clear();
            foreach (Action send in sends)
            {
                send();
            }
        }

        private void Build(int identity, uint id, FrameStream frame, Action<NetworkObject> callback)
        {
            if (NetworkObject.Factory != null)
            {
                NetworkObject.Factory.NetworkCreateObject(this, identity, id, frame, callback);
                return;
            }
            Type type = TypeForIdentity(identity);
            if (type == null)
            {
                BMSLog.LogWarning("No network object type has the identity " + identity);
                return;
            }
            NetworkObject obj = (NetworkObject)Activator.CreateInstance(type, this, id, frame);
            callback(obj);
        }

        private static Type TypeForIdentity(int identity)
        {
            if (typesByIdentity.TryGetValue(identity, out Type known))
            {
                return known;
            }
            foreach (Type type in typeof(NetworkObject).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(NetworkObject).IsAssignableFrom(type))
                {
                    continue;
                }
                FieldInfo field = type.GetField("IDENTITY", BindingFlags.Public | BindingFlags.Static);
                if (field != null && field.IsLiteral && (int)field.GetRawConstantValue() == identity)
                {
                    typesByIdentity[identity] = type;
                    return type;
                }
            }
            return null;
        }

        private BMSByte Header(MessageKind kind, NetworkingPlayer sender, ulong time)
        {
            return ObjectMapper.Instance.MapBytes(new BMSByte(), (byte)kind, sender != null ? sender.NetworkId : 0u, time);
        }

        private byte[] CreateFrame(NetworkObject obj, byte[] payload, int token)
        {
            BMSByte body = Header(MessageKind.Create, Me, Time);
            ObjectMapper.Instance.MapBytes(body, obj.NetworkId, obj.UniqueIdentity, obj.Owner != null ? obj.Owner.NetworkId : 0u,
                obj.CreateCode, token, obj.Metadata ?? new byte[0], payload);
            return body.CompressBytes();
        }

        private byte[] FieldsFrame(uint id, byte[] fields, ulong time)
        {
            BMSByte body = Header(MessageKind.Fields, Me, time);
            ObjectMapper.Instance.MapBytes(body, id);
            return body.Append(fields).CompressBytes();
        }

        private byte[] RpcFrame(uint id, byte methodId, Receivers receivers, byte[] args, NetworkingPlayer sender, ulong time)
        {
            BMSByte body = Header(MessageKind.Rpc, sender, time);
            ObjectMapper.Instance.MapBytes(body, id, methodId, (byte)receivers);
            return body.Append(args).CompressBytes();
        }
    }
}
