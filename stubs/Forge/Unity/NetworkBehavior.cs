// Stand-in for Forge Networking's NetworkBehavior (library absent): the engine component a generated behaviour extends to drive one network object.
using System;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Unity
{
    public abstract class NetworkBehavior : MonoBehaviour, INetworkBehavior
    {
        // Raised when the behaviour's network object is ready (after NetworkStart ran).
        public event Action<NetworkBehavior> networkStarted;

        public abstract void Initialize(NetworkObject obj);

        public abstract void Initialize(NetWorker networker, byte[] metadata = null);

        // Generated behaviours call this once their object exists and their RPCs are registered.
        protected virtual void NetworkStart()
        {
            networkStarted?.Invoke(this);
        }
    }
}
