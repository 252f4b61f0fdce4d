/*
 * Declares the identity data a lobby player exposes: network id, display name, avatar id and team
 * id, all readable and writable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Frame;
using UnityEngine.SceneManagement;


namespace BeardedManStudios.Forge.Networking
{
    public interface IClientMockPlayer
    {
        public uint NetworkId { get; set; }
        public string Name { get; set; }
        public int AvatarID { get; set; }
        public int TeamID { get; set; }
    }
}
