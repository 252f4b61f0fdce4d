using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of PlayerNetworkObject. The scene a player stands in is not one of the synced
	/// fields, so it travels in the ChangeScene RPC.
	/// </summary>
	public abstract class PlayerBehavior : NetworkBehavior
	{
		public const byte RPC_CHANGE_SCENE = 0 + 5;

		public PlayerNetworkObject networkObject = null;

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

			networkObject = (PlayerNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("ChangeScene", ChangeScene, typeof(byte));

			networkObject.onDestroy += DestroyGameObject;

			MainThreadManager.Run(() =>
			{
				if (this)
					NetworkStart();
			});
		}

		public override void Initialize(NetWorker networker, byte[] metadata = null)
		{
			Initialize(new PlayerNetworkObject(networker, this, 0, metadata));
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
		/// Arguments: byte.
		/// </summary>
		public abstract void ChangeScene(RpcArgs args);
	}
}
