using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace BeardedManStudios.Forge.Networking.Generated
{
	/// <summary>
	/// Engine side of WorldNetworkObject: world progress flags and shared currencies travel as
	/// RPCs 5 to 11, in the order registered below.
	/// </summary>
	public abstract class WorldBehavior : NetworkBehavior
	{
		public const byte RPC_SET_PROGRESS_BOOL_WORLD = 0 + 5;
		public const byte RPC_SET_PROGRESS_FLOAT_WORLD = 1 + 5;
		public const byte RPC_SET_PROGRESS_STRING_WORLD = 2 + 5;
		public const byte RPC_SET_PROGRESS_INT_WORLD = 3 + 5;
		public const byte RPC_ADD_COINS = 4 + 5;
		public const byte RPC_ADD_TICKETS = 5 + 5;
		public const byte RPC_ADD_ORBS = 6 + 5;

		public WorldNetworkObject networkObject = null;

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

			networkObject = (WorldNetworkObject)obj;
			networkObject.AttachedBehavior = this;

			networkObject.RegisterRpc("SetProgressBoolWorld", SetProgressBoolWorld, typeof(string), typeof(bool));
			networkObject.RegisterRpc("SetProgressFloatWorld", SetProgressFloatWorld, typeof(string), typeof(float));
			networkObject.RegisterRpc("SetProgressStringWorld", SetProgressStringWorld, typeof(string), typeof(string));
			networkObject.RegisterRpc("SetProgressIntWorld", SetProgressIntWorld, typeof(string), typeof(int));
			networkObject.RegisterRpc("AddCoins", AddCoins, typeof(uint), typeof(int));
			networkObject.RegisterRpc("AddTickets", AddTickets, typeof(uint), typeof(int));
			networkObject.RegisterRpc("AddOrbs", AddOrbs, typeof(uint), typeof(int));

			networkObject.onDestroy += DestroyGameObject;

			MainThreadManager.Run(() =>
			{
				if (this)
					NetworkStart();
			});
		}

		public override void Initialize(NetWorker networker, byte[] metadata = null)
		{
			Initialize(new WorldNetworkObject(networker, this, 0, metadata));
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
		/// Arguments: string, bool.
		/// </summary>
		public abstract void SetProgressBoolWorld(RpcArgs args);

		/// <summary>
		/// Arguments: string, float.
		/// </summary>
		public abstract void SetProgressFloatWorld(RpcArgs args);

		/// <summary>
		/// Arguments: string, string.
		/// </summary>
		public abstract void SetProgressStringWorld(RpcArgs args);

		/// <summary>
		/// Arguments: string, int.
		/// </summary>
		public abstract void SetProgressIntWorld(RpcArgs args);

		/// <summary>
		/// Arguments: uint, int.
		/// </summary>
		public abstract void AddCoins(RpcArgs args);

		/// <summary>
		/// Arguments: uint, int.
		/// </summary>
		public abstract void AddTickets(RpcArgs args);

		/// <summary>
		/// Arguments: uint, int.
		/// </summary>
		public abstract void AddOrbs(RpcArgs args);
	}
}
