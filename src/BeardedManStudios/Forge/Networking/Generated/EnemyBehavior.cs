using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of EnemyNetworkObject: the enemy's id, the damage it takes and the hand-over
	/// of its ownership travel as RPCs.
	/// </summary>
	public abstract class EnemyBehavior : NetworkBehavior
	{
		public const byte RPC_NETWORK_INITIALIZE = 0 + 5;
		public const byte RPC_RECEIVE_DAMAGE = 1 + 5;
		public const byte RPC_TRANSFER_OWNERSHIP = 2 + 5;

		public EnemyNetworkObject networkObject = null;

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

			networkObject = (EnemyNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("NetworkInitialize", NetworkInitialize, typeof(ushort));
			networkObject.RegisterRpc("ReceiveDamage", ReceiveDamage, typeof(float), typeof(Vector3), typeof(float), typeof(byte), typeof(bool), typeof(bool));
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
			Initialize(new EnemyNetworkObject(networker, this, 0, metadata));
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
		/// Arguments: ushort.
		/// </summary>
		public abstract void NetworkInitialize(RpcArgs args);

		/// <summary>
		/// Arguments: float, Vector3, float, byte, bool, bool.
		/// </summary>
		public abstract void ReceiveDamage(RpcArgs args);

		/// <summary>
		/// Arguments: none.
		/// </summary>
		public abstract void TransferOwnership(RpcArgs args);
	}
}
