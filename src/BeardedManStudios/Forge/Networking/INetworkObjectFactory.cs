using System;
using BeardedManStudios.Forge.Networking.Frame;

namespace BeardedManStudios.Forge.Networking
{
	/// <summary>
	/// Public interface for creating a network object creation factory
	/// </summary>
	public interface INetworkObjectFactory
	{
		/// <summary>
		/// Called when the server or client needs to instantiate a network object
		/// </summary>
		/// <param name="identity">The index that is used to tell the factory what to instantiate</param>
		/// <param name="id">The current incremented id of created objects (the server should set this and send it to clients)</param>
		/// <param name="frame">The frame stream that contains all of the current state(s) of the object to be created</param>
		/// <param name="callback">The callback to be called when the instantiated object is ready</param>
		void NetworkCreateObject(NetWorker networker, int identity, uint id, FrameStream frame, Action<NetworkObject> callback);
	}
}
