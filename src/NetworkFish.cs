/*
 * Syncs one fish across the network, in the same way as enemies, with ownership claimed by
 * targeting a bobber. In multiplayer, Awake links the fish's bobber, ID and disable events to
 * network calls. Update initializes once the game is ready. Owners write position, facing,
 * velocity, AI state and scene into the network object, and non-owners read them back. When the
 * owner disables its fish, the server reassigns it within the same scene or destroys it.
 */
using UnityEngine;
using BeardedManStudios.Forge.Networking.Unity;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking;

namespace Wish
{
    public class NetworkFish : FishBehavior
    {
        Fish fish;

        bool _initialized = false;
        void Awake()
        {
            fish = GetComponent<Fish>();
            if (GameManager.Multiplayer)
            {
                // Targeting a bobber claims ownership, an ID assignment is broadcast, and
                // disabling asks the server to hand the fish off.
                fish.onTargetBobber += SendTargetBobber;
                fish.onSetID += (x) =>
                {
                    SendNetworkInitialize();
                };
                fish.onDisable += RequestTransferOwnership;
            }

            DontDestroyOnLoad(this.gameObject);

        }

        void Update()
        {
            if(networkObject == null)
            {
                return;
            }

            if (NetworkManager.Instance && !_initialized && GameManager.Instance && GameSave.Instance.CurrentWorld != null)
            {
                Initialize();
            }

            // Syncing starts once the fish component exists and does not wait for _initialized.
            if(!fish)
            {
                return;
            }

            // Non-owners apply the networked state; the scene name is set only when its ID is
            // known locally.
            if (!networkObject.IsOwner)
            {
                if (SceneSettingsManager.Instance.sceneDictionary.ContainsKey(networkObject.sceneID))
                {
                    fish.Scene = SceneSettingsManager.Instance.sceneDictionary[networkObject.sceneID].sceneName;
                }
                transform.position = networkObject.position;
                fish.FacingDirection = (Direction)networkObject.facingDirection;
                fish.targetVelocity = networkObject.velocity;
                fish.SetAIState((AIState)networkObject.aiState);
            }
            else
            {
                // The owner writes its state, turning the scene name into an index and enums into
                // bytes.
                networkObject.sceneID = (byte)SceneSettingsManager.Instance.sceneIndexDictionary[fish.Scene];
                networkObject.position = transform.position;
                networkObject.facingDirection = (byte)fish.FacingDirection;
                networkObject.aiState = (byte)fish.AIState;
                networkObject.velocity = fish.targetVelocity;
            }
            // UpdateCount is reset to 4 on every frame that reaches this point.
            networkObject.UpdateCount = 4;


        }
        void OnDestroy()
        {
            networkObject?.Destroy();
        }

        public override void TargetBobber(RpcArgs args)
        {
            MainThreadManager.Run(() =>
            {
                Debug.Log("Assigning ownership of fish to " + args.Info.SendingPlayer);
                // Ownership goes to the player who sent the bobber RPC.
                networkObject.AssignOwnership(args.Info.SendingPlayer);
            });
        }

        public override void NetworkInitialize(RpcArgs args)
        {
            MainThreadManager.Run(() =>
            {
                fish.ID = args.GetNext<ushort>();
                Debug.Log($"Received network initialize of fish: {fish.ID}");
                AI.onAIInitialized?.Invoke(fish.ID, fish);
            });
        }
        public void SendTargetBobber()
        {
            // Marks the fish owned locally at once, while TakeOwnership requests the network
            // object.
            fish.IsOwner = true;
            networkObject.TakeOwnership();
        }

        public void SendNetworkInitialize()
        {
            Debug.Log($"Sending network initialize of fish: {fish.ID}");
            // AllBuffered makes late joiners receive the ID as well.
            networkObject.SendRpc(RPC_NETWORK_INITIALIZE, Receivers.AllBuffered, fish.ID);
        }
        protected void Initialize()
        {
            if (!networkObject.IsOwner)
            {
                // A non-owner snaps to the networked position at initialization.
                transform.position = networkObject.position;
                fish.IsOwner = false;
            }
            else
            {
                fish.IsOwner = true;
            }
            networkObject.UpdateInterval = 10;
            _initialized = true;
        }

        public void RequestTransferOwnership()
        {
            // Only the current owner asks, and the request goes to the server.
            if (networkObject.IsOwner)
            {
                networkObject.SendRpc(RPC_TRANSFER_OWNERSHIP, Receivers.Server);
            }
        }

        public override void TransferOwnership(RpcArgs args)
        {
            MainThreadManager.Run(() =>
            {
                // The first player in the fish's scene who is not already the owner takes over;
                // otherwise the network object is destroyed.
                foreach (NetworkPlayer player in NetworkGameManager.Instance.networkPlayers.Values)
                {
                    if (networkObject.Owner != player.networkObject.Owner && player.CurrentScene == (byte)SceneSettingsManager.Instance.sceneIndexDictionary[fish.Scene])
                    {
                        networkObject.AssignOwnership(player.networkObject.Owner);
                        return;
                    }
                }

                networkObject.Destroy();
            });
        }
    }
}
