using Steamworks;

namespace BeardedManStudios.Forge.Networking
{
	/// <summary>
	/// Through this interface a client exposes only the server's NetworkingPlayer.
	/// </summary>
	public interface IClient
	{
		/// <summary>
		/// The server `NetworkingPlayer`
		/// </summary>
		NetworkingPlayer Server { get; }
	}
}
