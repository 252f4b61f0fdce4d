using System;
using BeardedManStudios.Forge.Networking.Frame;

namespace BeardedManStudios.Forge.Networking
{
	/// <summary>
	/// Used in Attributes to determine who the RPC is going to be called on
	/// </summary>
	public enum Receivers
	{
		/// <summary>
		/// When this is used only the client set in the RPC will get the message
		/// </summary>
		Target,

		/// <summary>
		/// Anyone in the session will get the message
		/// </summary>
		All,

		/// <summary>
		/// Everyone in the session will get the message and all future sessions will get the message too
		/// </summary>
		AllBuffered,

		/// <summary>
		/// Everyone in the session except the sender will get the message
		/// </summary>
		Others,

		/// <summary>
		/// Everyone in the session except the sender will get the message and all future sessions will get the message too
		/// </summary>
		OthersBuffered,

		/// <summary>
		/// Only the server will get this message
		/// </summary>
		Server,

		/// <summary>
		/// Only the clients that are in the proximity of the current object and are connected to the server will get this message
		/// </summary>
		AllProximity,

		/// <summary>
		/// Only the clients that are in the proximity of the current object and are connected to the server will get this message, except the sender
		/// </summary>
		OthersProximity,

		/// <summary>
		/// Only the Network Object owner will get this message. NEVER TRUST THIS OWNER!!!! ALWAYS VALIDATE THE SENDER OF THIS MESSAGE
		/// </summary>
		Owner,

		/// <summary>
		/// Only the players in the message group will get this message
		/// </summary>
		MessageGroup,

		/// <summary>
		/// The server and the owner of the object will get this message
		/// </summary>
		ServerAndOwner,

		/// <summary>
		/// Sends the message to all the `NetworkingPlayer`s that are currently set in the `GridPoint`
		/// </summary>
		AllProximityGrid,

		/// <summary>
		/// Sends the message to all the `NetworkingPlayer`s that are currently set in the `GridPoint` without sending it to the caller
		/// </summary>
		OthersProximityGrid
	}
}
