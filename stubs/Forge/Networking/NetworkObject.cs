// Stand-in for Forge Networking's NetworkObject (library absent): an id'd, owned object whose fields and RPCs travel through its NetWorker.
using System;
using System.Collections.Generic;
using BeardedManStudios.Forge.Logging;
using BeardedManStudios.Forge.Networking.Frame;
using BeardedManStudios.Forge.Networking.Unity;

namespace BeardedManStudios.Forge.Networking
{
    public abstract class NetworkObject
    {
        public delegate void FieldEvent<T>(T field, ulong timestep);

        public delegate void FieldChangedEvent(string fieldName, object value, ulong timestep);

        // Ids 0-4 are the helper RPCs every object has; a behaviour's own RPCs follow from 5.
        public const byte RPC_CLEAR_RPC_BUFFER = 0;
        public const byte RPC_REMOVE_RPC_FROM_BUFFER = 1;
        public const byte RPC_TAKE_OWNERSHIP = 2;
        public const byte RPC_ASSIGN_OWNERSHIP = 3;
        public const byte RPC_DESTROY = 4;

        private sealed class Rpc
        {
            public string Name;
            public Action<RpcArgs> Callback;
            public Type[] ArgumentTypes;
        }

        internal sealed class BufferedRpc
        {
            public byte MethodId;
            public Receivers Receivers;
            public byte[] Args;
            public NetworkingPlayer Sender;
        }

        private sealed class PendingRpc
        {
            public byte MethodId;
            public byte[] Args;
            public NetworkingPlayer Sender;
            public ulong TimeStep;
        }

        // Builds objects announced by the other side; without one, the type whose IDENTITY matches is built.
        public static INetworkObjectFactory Factory { get; set; }

        private readonly List<Rpc> rpcs = new List<Rpc>();
        private readonly List<PendingRpc> pendingRpcs = new List<PendingRpc>();
        internal readonly List<BufferedRpc> rpcBuffer = new List<BufferedRpc>();
        internal readonly List<Action> outgoingUntilBound = new List<Action>();

        protected bool hasDirtyFields;
        protected BMSByte dirtyFieldsData = new BMSByte();
        protected byte[] readDirtyFlags;

        public NetWorker Networker { get; private set; }
        public uint NetworkId { get; internal set; }
        public NetworkingPlayer Owner { get; internal set; }
        public INetworkBehavior AttachedBehavior { get; set; }
        public int CreateCode { get; private set; }
        public byte[] Metadata { get; private set; }
        public bool IsDestroyed { get; private set; }

        // Milliseconds between two sends of the changed fields.
        public ulong UpdateInterval { get; set; } = 100;

        public event Action<NetWorker> onDestroy;

        internal ulong lastUpdate;
        internal bool announced;
        internal bool registered;
        internal int requestToken;

        public bool IsOwner
        {
            get { return Networker != null && Owner != null && Owner == Networker.Me; }
        }

        public abstract int UniqueIdentity { get; }

        protected NetworkObject()
        {
            RegisterHelperRpcs();
        }

        protected NetworkObject(NetWorker networker, INetworkBehavior networkBehavior = null, int createCode = 0, byte[] metadata = null)
        {
            Networker = networker;
            AttachedBehavior = networkBehavior;
            CreateCode = createCode;
            Metadata = metadata;
            RegisterHelperRpcs();
            if (networker != null)
            {
                networker.Adopt(this);
            }
        }

        protected NetworkObject(NetWorker networker, uint serverId, FrameStream frame)
        {
            Networker = networker;
            NetworkId = serverId;
            CreateCode = frame.CreateCode;
            Metadata = frame.Metadata;
            RegisterHelperRpcs();
            Owner = networker.FindPlayer(frame.OwnerId);
            ReadPayload(frame.StreamData, frame.TimeStep);
            networker.Register(this);
        }

        protected abstract BMSByte WritePayload(BMSByte data);

        protected abstract void ReadPayload(BMSByte payload, ulong timestep);

        protected abstract BMSByte SerializeDirtyFields();

        protected abstract void ReadDirtyFields(BMSByte data, ulong timestep);

        public virtual void InterpolateUpdate()
        {
        }

        protected virtual void OwnershipChanged()
        {
        }

        public void RegisterRpc(string methodName, Action<RpcArgs> callbackAction, params Type[] argumentTypes)
        {
            rpcs.Add(new Rpc { Name = methodName, Callback = callbackAction, ArgumentTypes = argumentTypes ?? new Type[0] });
            byte id = (byte)(rpcs.Count - 1);
            foreach (PendingRpc pending in pendingRpcs.ToArray())
            {
                if (pending.MethodId == id)
                {
                    pendingRpcs.Remove(pending);
                    InvokeRpc(pending.MethodId, pending.Args, pending.Sender, pending.TimeStep);
                }
            }
        }

        public void SendRpc(byte methodId, Receivers receivers, params object[] args)
        {
            if (IsDestroyed)
            {
                return;
            }
            if (methodId >= rpcs.Count)
            {
                throw new ArgumentException("No RPC is registered with id " + methodId);
            }
            byte[] bytes = EncodeArgs(rpcs[methodId], args ?? new object[0]);
            if (Networker == null)
            {
                // Not attached to a session: this object is alone, so only calls that include the sender run.
                if (receivers == Receivers.All || receivers == Receivers.AllBuffered || receivers == Receivers.Server
                    || receivers == Receivers.Owner || receivers == Receivers.ServerAndOwner
                    || receivers == Receivers.AllProximity || receivers == Receivers.AllProximityGrid)
                {
                    InvokeRpc(methodId, bytes, null, 0);
                }
                return;
            }
            Networker.RouteRpc(this, methodId, receivers, bytes);
        }

        // Server only: hands the object to another player and tells everyone.
        public void AssignOwnership(NetworkingPlayer player)
        {
            if (Networker == null || !Networker.IsServer)
            {
                BMSLog.LogWarning("Only the server can assign ownership of network object " + NetworkId);
                return;
            }
            if (player == null || IsDestroyed)
            {
                return;
            }
            SetOwner(player);
            SendRpc(RPC_ASSIGN_OWNERSHIP, Receivers.Others, player.NetworkId);
        }

        public void TakeOwnership()
        {
            if (Networker == null)
            {
                return;
            }
            if (Networker.IsServer)
            {
                AssignOwnership(Networker.Me);
            }
            else
            {
                SendRpc(RPC_TAKE_OWNERSHIP, Receivers.Server);
            }
        }

        // The owner or the server removes the object everywhere; any other peer only lets go of its own copy.
        public void Destroy()
        {
            if (IsDestroyed)
            {
                return;
            }
            if (Networker == null || IsOwner || Networker.IsServer)
            {
                SendRpc(RPC_DESTROY, Receivers.All);
            }
            else
            {
                MarkDestroyed();
            }
        }

        public void ClearRpcBuffer()
        {
            SendRpc(RPC_CLEAR_RPC_BUFFER, Receivers.Server);
        }

        internal void SetOwner(NetworkingPlayer player)
        {
            if (Owner == player)
            {
                return;
            }
            Owner = player;
            OwnershipChanged();
        }

        internal byte[] WriteFullPayload()
        {
            return WritePayload(new BMSByte()).CompressBytes();
        }

        internal bool HasDirtyFields
        {
            get { return hasDirtyFields; }
        }

        internal byte[] TakeDirtyFields()
        {
            byte[] bytes = SerializeDirtyFields().CompressBytes();
            hasDirtyFields = false;
            return bytes;
        }

        internal void ApplyDirtyFields(byte[] bytes, ulong timestep)
        {
            ReadDirtyFields(new BMSByte().Append(bytes), timestep);
        }

        internal void InvokeRpc(byte methodId, byte[] args, NetworkingPlayer sender, ulong timestep)
        {
            if (IsDestroyed)
            {
                return;
            }
            if (methodId >= rpcs.Count)
            {
                // The behaviour has not registered its RPCs yet; run the call once it does.
                pendingRpcs.Add(new PendingRpc { MethodId = methodId, Args = args, Sender = sender, TimeStep = timestep });
                return;
            }
            Rpc rpc = rpcs[methodId];
            BMSByte data = new BMSByte().Append(args);
            object[] values = new object[rpc.ArgumentTypes.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = UnityObjectMapper.Instance.Map(rpc.ArgumentTypes[i], data);
            }
            rpc.Callback(new RpcArgs(values, new RPCInfo { SendingPlayer = sender, TimeStep = timestep }));
        }

        internal void MarkDestroyed()
        {
            if (IsDestroyed)
            {
                return;
            }
            IsDestroyed = true;
            if (Networker != null)
            {
                Networker.Unregister(this);
            }
            onDestroy?.Invoke(Networker);
        }

        private static byte[] EncodeArgs(Rpc rpc, object[] args)
        {
            if (args.Length != rpc.ArgumentTypes.Length)
            {
                throw new ArgumentException("RPC " + rpc.Name + " takes " + rpc.ArgumentTypes.Length + " arguments, " + args.Length + " given");
            }
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type type = rpc.ArgumentTypes[i];
                object arg = args[i];
                if (arg != null && arg.GetType() != type && arg is IConvertible && (type.IsPrimitive || type.IsEnum))
                {
                    arg = type.IsEnum ? Enum.ToObject(type, arg) : Convert.ChangeType(arg, type);
                }
                converted[i] = arg;
            }
            return UnityObjectMapper.Instance.MapBytes(new BMSByte(), converted).CompressBytes();
        }

        private void RegisterHelperRpcs()
        {
            RegisterRpc("ClearRpcBuffer", args =>
            {
                if (Networker != null && Networker.IsServer)
                {
                    rpcBuffer.Clear();
                }
            });
            RegisterRpc("RemoveRpcFromBuffer", args =>
            {
                byte methodId = args.GetNext<byte>();
                if (Networker != null && Networker.IsServer)
                {
                    rpcBuffer.RemoveAll(b => b.MethodId == methodId);
                }
            }, typeof(byte));
            RegisterRpc("TakeOwnership", args =>
            {
                if (Networker != null && Networker.IsServer)
                {
                    AssignOwnership(args.Info.SendingPlayer ?? Networker.Me);
                }
            });
            RegisterRpc("AssignOwnership", args =>
            {
                uint playerId = args.GetNext<uint>();
                if (Networker != null)
                {
                    SetOwner(Networker.FindPlayer(playerId));
                }
            }, typeof(uint));
            RegisterRpc("Destroy", args =>
            {
                if (Networker != null && Networker.IsServer)
                {
                    rpcBuffer.Clear();
                }
                MarkDestroyed();
            });
        }
    }
}
