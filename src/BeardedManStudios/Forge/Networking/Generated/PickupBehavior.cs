using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of PickupNetworkObject: the dropped item, its bounce and the player it flies
	/// to travel as RPCs.
	/// </summary>
	public abstract class PickupBehavior : NetworkBehavior
	{
		public const byte RPC_NETWORK_INITIALIZE = 0 + 5;
		public const byte RPC_GO_TO_PLAYER = 1 + 5;
		public const byte RPC_REQUEST_GO_TO_PLAYER = 2 + 5;

		public PickupNetworkObject networkObject = null;

		/// <summary>
		/// Attaches this behaviour to its network object and registers the RPCs in the order of
		/// the RPC_ constants; NetworkStart runs on the next main-thread pump, so whoever made the
		/// object can still subscribe to networkStarted.
		/// </summary>
		public override void Initialize(NetworkObject obj)
		{
			// We have already initialized this object
			if (networkObject != null && networkObject.AttachedBehavior != null)
				return;

			networkObject = (PickupNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("NetworkInitialize", NetworkInitialize, typeof(byte[]), typeof(ushort), typeof(float), typeof(Vector2), typeof(byte), typeof(byte), typeof(bool));
			networkObject.RegisterRpc("GoToPlayer", GoToPlayer, typeof(uint));
			networkObject.RegisterRpc("RequestGoToPlayer", RequestGoToPlayer, typeof(uint));

			networkObject.onDestroy += DestroyGameObject;

			MainThreadManager.Run(() =>
			{
				if (this)
					NetworkStart();
			});
		}

		public override void Initialize(NetWorker networker, byte[] metadata = null)
		{
			Initialize(new PickupNetworkObject(networker, this, 0, metadata));
		}

		/// <summary>
		/// The network object is gone (destroyed by its owner or the server, or the session ended),
		/// so the engine object that showed it goes too.
		/// </summary>
		private void DestroyGameObject(NetWorker sender)
		{
			networkObject.onDestroy -= DestroyGameObject;
			if (this)
				Destroy(gameObject);
		}

		/// <summary>
		/// Arguments: byte[], ushort, float, Vector2, byte, byte, bool.
		/// </summary>
		public abstract void NetworkInitialize(RpcArgs args);

		/// <summary>
		/// Arguments: uint.
		/// </summary>
		public abstract void GoToPlayer(RpcArgs args);

		/// <summary>
		/// Arguments: uint.
		/// </summary>
		public abstract void RequestGoToPlayer(RpcArgs args);
	}
}
