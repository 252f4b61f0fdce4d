using BeardedManStudios.Forge.Networking.Frame;

namespace BeardedManStudios.Forge.Networking
{
	public interface INetworkBehavior
	{
		/// <summary>
		/// Overload taking an existing NetworkObject instead of a NetWorker and metadata.
		/// </summary>
		void Initialize(NetworkObject obj);

		/// <summary>
		/// Called by `NetWorker` when this object is being used in a Network Sandbox
		/// </summary>
		void Initialize(NetWorker networker, byte[] metadata = null);
	}
}
