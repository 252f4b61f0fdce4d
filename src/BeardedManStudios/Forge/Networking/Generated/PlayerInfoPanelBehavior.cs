using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of PlayerInfoPanelNetworkObject, one lobby panel per player.
	/// </summary>
	public abstract class PlayerInfoPanelBehavior : NetworkBehavior
	{
		public const byte RPC_CHANGE_APPEARANCE = 0 + 5;

		public PlayerInfoPanelNetworkObject networkObject = null;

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

			networkObject = (PlayerInfoPanelNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("ChangeAppearance", ChangeAppearance);

			networkObject.onDestroy += DestroyGameObject;

			MainThreadManager.Run(() =>
			{
				if (this)
					NetworkStart();
			});
		}

		public override void Initialize(NetWorker networker, byte[] metadata = null)
		{
			Initialize(new PlayerInfoPanelNetworkObject(networker, this, 0, metadata));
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
		public abstract void ChangeAppearance(RpcArgs args);
	}
}
