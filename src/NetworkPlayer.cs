using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Generated;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Carries a Player over the network. On the owner's machine it writes the player's position,
    /// facing, movement input, ground contact and sleep state into the network object each frame
    /// and announces scene changes; on the other machines the copy follows the received position
    /// and facing and remembers the owner's scene.
    /// </summary>
    public class NetworkPlayer : PlayerBehavior
    {
        /// <summary>
        /// Raised once a player's network object has started and the player is listed in
        /// NetworkGameManager.
        /// </summary>
        public static UnityAction<NetworkPlayer> onNetworkPlayerInitialized;

        private Player _player;
        private uint _id;
        private bool _registered;

        /// <summary>
        /// The index of the scene the player's owner is in.
        /// </summary>
        public byte CurrentScene { get; private set; }

        private void Awake()
        {
            _player = GetComponent<Player>();
        }

        protected override void NetworkStart()
        {
            base.NetworkStart();

            _id = networkObject.Owner.NetworkId;
            NetworkGameManager manager = SingletonBehaviour<NetworkGameManager>.Instance;
            manager.networkPlayers[_id] = this;
            manager.players[_id] = _player;
            _registered = true;

            onNetworkPlayerInitialized?.Invoke(this);
        }

        private void Update()
        {
            if (networkObject == null)
            {
                return;
            }

            if (networkObject.IsOwner)
            {
                networkObject.position = transform.position;
                networkObject.graphicsPosition = _player.GraphicsPosition;
                networkObject.sleeping = _player.Sleeping;
                networkObject.readyToSleep = _player.ReadyToSleep;
                networkObject.completeOvernight = _player.CompleteOvernight;
                networkObject.direction = (byte)_player.facingDirection;
                networkObject.input = _player.input;
                networkObject.grounded = _player.Grounded;

                // Buffered, so a player who joins later still learns where this one is.
                byte scene = (byte)ScenePortalManager.ActiveSceneIndex;
                if (scene != CurrentScene)
                {
                    CurrentScene = scene;
                    networkObject.SendRpc(RPC_CHANGE_SCENE, Receivers.OthersBuffered, scene);
                }
            }
            else
            {
                // The depth (z) stays this side's own; only the ground position is received.
                transform.position = new Vector3(networkObject.position.x, networkObject.position.y, transform.position.z);
                if (_player.Graphics)
                {
                    _player.Graphics.position = networkObject.graphicsPosition;
                }
                _player.facingDirection = (Direction)networkObject.direction;
            }
        }

        public override void ChangeScene(RpcArgs args)
        {
            CurrentScene = args.GetNext<byte>();
        }

        private void OnDestroy()
        {
            if (!_registered)
            {
                return;
            }

            NetworkGameManager manager = SingletonBehaviour<NetworkGameManager>.Instance;
            if (manager && manager.networkPlayers.TryGetValue(_id, out NetworkPlayer known) && known == this)
            {
                manager.networkPlayers.Remove(_id);
                manager.players.Remove(_id);
            }
        }
    }
}
