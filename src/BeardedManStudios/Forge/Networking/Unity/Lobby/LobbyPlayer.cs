/*
 * Plain data holder for a lobby member that implements IClientMockPlayer; each property reads and
 * writes its backing field directly, with no validation.
 */
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;

namespace BeardedManStudios.Forge.Networking.Unity.Lobby
{
	public class LobbyPlayer : IClientMockPlayer
	{
		private string _name;
		private uint _networkID;
		private int _avatarID;
		private int _teamID;
		/// <summary>
		/// Created is not part of the interface, and nothing in this class sets it.
		/// </summary>
		private bool _created = false;

		public string Name { get => _name; set => _name = value; }
		public uint NetworkId { get => _networkID; set => _networkID = value; }
		public int AvatarID { get => _avatarID; set => _avatarID = value; }
		public int TeamID { get => _teamID; set => _teamID = value; }
		public bool Created { get => _created; set => _created = value; }
	}
}
