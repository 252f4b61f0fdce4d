using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of FishNetworkObject: the fish's id, the bobber it bites and the hand-over of
	/// its ownership travel as RPCs.
	/// </summary>
	public abstract class FishBehavior : NetworkBehavior
	{
		public const byte RPC_TARGET_BOBBER = 0 + 5;
		public const byte RPC_NETWORK_INITIALIZE = 1 + 5;
		public const byte RPC_TRANSFER_OWNERSHIP = 2 + 5;

		public FishNetworkObject networkObject = null;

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

			networkObject = (FishNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("TargetBobber", TargetBobber);
			networkObject.RegisterRpc("NetworkInitialize", NetworkInitialize, typeof(ushort));
			networkObject.RegisterRpc("TransferOwnership", TransferOwnership);

			networkObject.onDestroy += DestroyGameObject;

			MainThreadManager.Run(() =>
			{
				if (this)
					NetworkStart();
			});
		}

		public override void Initialize(NetWorker networker, byte[] metadata = null)
		{
			Initialize(new FishNetworkObject(networker, this, 0, metadata));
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
		/// Arguments: none.
		/// </summary>
		public abstract void TargetBobber(RpcArgs args);

		/// <summary>
		/// Arguments: ushort.
		/// </summary>
		public abstract void NetworkInitialize(RpcArgs args);

		/// <summary>
		/// Arguments: none.
		/// </summary>
		public abstract void TransferOwnership(RpcArgs args);
	}
}
