using BeardedManStudios.Forge.Logging;

namespace BeardedManStudios.Forge.Networking.Filters
{
	/// <summary>
	/// Used for input messages and the ability to reject connection attempts
	/// before allowing the client to do anything
	/// </summary>
	internal interface IConnectionFilter
	{
		/// <summary>
		/// Used for input messages and the ability to reject connection attempts
		/// before allowing the client to do anything
		/// </summary>
		/// <param name="host">The host or IP address that the connection is from</param>
		/// <param name="port">The port that the connection is from</param>
		bool CanConnect(string host, ushort port);

		/// <summary>
		/// Called when someone is attempting to connect to the server
		/// </summary>
		/// <param name="player">The player that is still in the pending state</param>
		/// <returns>True if the player is allowed to continue otherwise false</returns>
		bool CanAccept(NetworkingPlayer player);
	}
}
