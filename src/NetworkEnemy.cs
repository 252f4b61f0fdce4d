/*
 * Syncs one enemy across the network. In multiplayer, Awake links the enemy's ID, damage and
 * disable events to RPCs. Update waits for the game to be ready, initializes once, and then either
 * copies state from the network object or writes state into it, depending on ownership. When the
 * owner disables its enemy, the server hands it to another player in the same scene or destroys
 * it.
 */
using UnityEngine;
using BeardedManStudios.Forge.Networking.Unity;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking;

namespace Wish
{
    public class NetworkEnemy : EnemyBehavior
    {
        EnemyAI enemy;

        /// <summary>
        /// Set once by Initialize; until then Update neither applies nor sends state.
        /// </summary>
        bool _initialized = false;
        void Awake()
        {
            enemy = GetComponent<EnemyAI>();
            // Hooks are attached only in multiplayer: an ID assignment is broadcast, local damage
            // is relayed to peers, and disabling asks the server to hand the enemy off.
            if (GameManager.Multiplayer)
            {
                enemy.onSetID += (x) =>
                {
                    SendNetworkInitialize();
                };
                enemy.onReceiveDamage += SendReceiveDamage;
                enemy.onDisable += RequestTransferOwnership;
            }

            // Survives scene loads; the synced scene ID, not the loaded scene, records where the
            // enemy belongs.
            DontDestroyOnLoad(this.gameObject);

        }

        void Update()
        {
            if(networkObject == null)
            {
                return;
            }

            // Initializes once, after the network manager, game manager and current world all
            // exist.
            if (NetworkManager.Instance && !_initialized && GameManager.Instance && GameSave.Instance.CurrentWorld != null)
            {
                Initialize();
            }

            if(!enemy || !_initialized)
            {
                return;
            }

            enemy.IsOwner = networkObject.IsOwner;
            // Non-owners copy position, facing, velocity, AI state and animation; the scene name
            // is applied only when the ID is known locally.
            if (!networkObject.IsOwner)
            {
                if (SceneSettingsManager.Instance.sceneDictionary.ContainsKey(networkObject.sceneID))
                {
                    enemy.Scene = SceneSettingsManager.Instance.sceneDictionary[networkObject.sceneID].sceneName;
                }
                transform.position = networkObject.position;
                enemy.FacingDirection = (Direction)networkObject.facingDirection;
                enemy.targetVelocity = networkObject.velocity;
                enemy.SetAIState((AIState)networkObject.aiState);
                enemy.animation = networkObject.animation;
            }
            else
            {
                // The owner writes its state back, turning the scene name into an index and enums
                // into bytes.
                networkObject.sceneID = (byte)SceneSettingsManager.Instance.sceneIndexDictionary[enemy.Scene];
                networkObject.position = transform.position;
                networkObject.facingDirection = (byte)enemy.FacingDirection;
                networkObject.aiState = (byte)enemy.AIState;
                networkObject.velocity = enemy.targetVelocity;
                networkObject.animation = (byte)enemy.animation;
            }


        }

        void OnDestroy()
        {
            Debug.Log("Destroying guy from here");
            networkObject?.Destroy();
        }

        public override void NetworkInitialize(RpcArgs args)
        {
            // Work runs through MainThreadManager because RPC handlers may arrive off Unity's main
            // thread; the ID then reaches listeners via AI.onAIInitialized.
            MainThreadManager.Run(() =>
            {
                enemy.ID = args.GetNext<ushort>();
                Debug.Log($"Received network initialize of enemy: {enemy.ID}");
                AI.onAIInitialized?.Invoke(enemy.ID, enemy);
            });
        }

        void SendReceiveDamage(DamageInfo damageInfo)
        {
            // The argument order must match the GetNext reads in ReceiveDamage; OthersBuffered
            // also delivers to players who join later.
            networkObject.SendRpc(RPC_RECEIVE_DAMAGE, Receivers.OthersBuffered, damageInfo.damage, damageInfo.hitPoint, damageInfo.knockBack, (byte)damageInfo.damageType, damageInfo.stun, damageInfo.crit);
        }

        public override void ReceiveDamage(RpcArgs args)
        {
            MainThreadManager.Run(() =>
            {
                // Skipping the sender keeps damage from being applied twice on the client that
                // dealt it. C# evaluates arguments left to right, so the reads follow the sent
                // order.
                if (args.Info.SendingPlayer != NetworkManager.Instance.Networker.Me)
                {
                    enemy.SendDamage(args.GetNext<float>(), args.GetNext<Vector3>(), args.GetNext<float>(), (DamageType)args.GetNext<byte>(), args.GetNext<bool>(), args.GetNext<bool>(), fromLocalPlayer:false);
                }
            });
        }

        /// <summary>
        /// Only the current owner asks, and the request goes to the server alone.
        /// </summary>
        public void RequestTransferOwnership()
        {
            if (networkObject.IsOwner)
            {
                networkObject.SendRpc(RPC_TRANSFER_OWNERSHIP, Receivers.Server);
            }
        }

        public override void TransferOwnership(RpcArgs args)
        {
            MainThreadManager.Run(() =>
            {
                // The first player in the enemy's scene who is not already the owner takes over;
                // if none exists, the network object is destroyed.
                foreach (NetworkPlayer player in NetworkGameManager.Instance.networkPlayers.Values)
                {
                    if (networkObject.Owner != player.networkObject.Owner && player.CurrentScene == (byte)SceneSettingsManager.Instance.sceneIndexDictionary[enemy.Scene])
                    {
                        networkObject.AssignOwnership(player.networkObject.Owner);
                        return;
                    }
                }

                networkObject.Destroy();
            });
        }

        public void SendNetworkInitialize()
        {
            Debug.Log($"Sending network initialize of enemy: {enemy.ID}");
            // AllBuffered makes late joiners receive the ID as well.
            networkObject.SendRpc(RPC_NETWORK_INITIALIZE, Receivers.AllBuffered, enemy.ID);
        }

        protected void Initialize()
        {
            if (!networkObject.IsOwner)
            {
                transform.position = networkObject.position;
                enemy.IsOwner = false;
            }
            else
            {
                enemy.IsOwner = true;
            }
            // A non-owner snaps to the networked position before syncing starts; the update
            // interval is set to 10 here.
            networkObject.UpdateInterval = 10;
            _initialized = true;
        }
    }
}
