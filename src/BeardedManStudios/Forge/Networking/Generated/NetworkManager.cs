using System;
using System.Collections.Generic;
using System.Linq;
using BeardedManStudios.Forge.Logging;
using BeardedManStudios.Forge.Networking.Frame;
using BeardedManStudios.Forge.Networking.Generated;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeardedManStudios.Forge.Networking.Unity
{
	/// <summary>
	/// The session's engine object: holds the NetWorker, spawns the networked prefabs on this side
	/// and builds the objects the other side announces. Instance is the live manager; with none
	/// the game is played alone.
	/// </summary>
	public class NetworkManager : MonoBehaviour, INetworkObjectFactory
	{
		public static NetworkManager Instance { get; private set; }

		/// <summary>
		/// Prefabs per network object type; an object's create code is its prefab's index here,
		/// so both ends must list the same prefabs in the same order.
		/// </summary>
		public GameObject[] EnemyNetworkObject = null;
		public GameObject[] FishNetworkObject = null;
		public GameObject[] PickupNetworkObject = null;
		public GameObject[] PlayerNetworkObject = null;
		public GameObject[] PlayerInfoPanelNetworkObject = null;
		public GameObject[] WorldNetworkObject = null;

		public NetWorker Networker { get; private set; }

		/// <summary>
		/// Behaviours that have their network object on this side (made here or announced).
		/// </summary>
		private readonly HashSet<INetworkBehavior> _started = new HashSet<INetworkBehavior>();

		public bool IsServer
		{
			get { return Networker != null && Networker.IsServer; }
		}

		private void Awake()
		{
			// One manager per session; a second copy removes itself.
			if (Instance && Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		/// <summary>
		/// Takes over a started server or client: objects the other side announces are built
		/// from the prefab lists from now on, and the network behaviours placed in the loaded
		/// scenes get their objects now and whenever a scene loads.
		/// </summary>
		public void Initialize(NetWorker networker)
		{
			Networker = networker;
			NetworkObject.Factory = this;
			MainThreadManager.Create();
			SceneManager.sceneLoaded -= OnSceneLoaded;
			SceneManager.sceneLoaded += OnSceneLoaded;
			InitializeSceneObjects();
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			InitializeSceneObjects();
		}

		/// <summary>
		/// Behaviours placed in a scene rather than spawned: the host makes the object of each one,
		/// owned by itself; a client makes only its own player, the host's objects reach it as
		/// announcements built from the prefab lists.
		/// </summary>
		private void InitializeSceneObjects()
		{
			if (Networker == null)
			{
				return;
			}
			_started.UnionWith(Networker.NetworkObjects.Values.Select(o => o.AttachedBehavior));
			foreach (NetworkBehavior behavior in FindObjectsOfType<NetworkBehavior>())
			{
				if (!_started.Contains(behavior) && (Networker.IsServer || behavior is PlayerBehavior))
				{
					_started.Add(behavior);
					behavior.Initialize(Networker);
				}
			}
		}

		/// <summary>
		/// Leaves the session (telling the other side) and removes the manager; every network
		/// object of the session is destroyed with it.
		/// </summary>
		public void Disconnect()
		{
			if (Networker != null)
			{
				Networker.Disconnect(false);
				Networker = null;
			}
			if (ReferenceEquals(NetworkObject.Factory, this))
			{
				NetworkObject.Factory = null;
			}
			if (Instance == this)
			{
				Instance = null;
			}
			Destroy(gameObject);
		}

		public EnemyBehavior InstantiateEnemy(int index = 0, Vector3? position = null, Quaternion? rotation = null, bool sendTransform = true)
		{
			EnemyBehavior behavior = Spawn<EnemyBehavior>(EnemyNetworkObject, index, position, rotation);
			behavior.Initialize(new Generated.EnemyNetworkObject(Networker, behavior, index, TransformMetadata(behavior, sendTransform)));
			return behavior;
		}

		public FishBehavior InstantiateFish(int index = 0, Vector3? position = null, Quaternion? rotation = null, bool sendTransform = true)
		{
			FishBehavior behavior = Spawn<FishBehavior>(FishNetworkObject, index, position, rotation);
			behavior.Initialize(new Generated.FishNetworkObject(Networker, behavior, index, TransformMetadata(behavior, sendTransform)));
			return behavior;
		}

		/// <summary>
		/// With networked set the spawn position and rotation go to the other side with the object.
		/// </summary>
		public PickupBehavior InstantiatePickup(int index = 0, Vector3? position = null, Quaternion? rotation = null, bool networked = true)
		{
			PickupBehavior behavior = Spawn<PickupBehavior>(PickupNetworkObject, index, position, rotation);
			behavior.Initialize(new Generated.PickupNetworkObject(Networker, behavior, index, TransformMetadata(behavior, networked)));
			return behavior;
		}

		public PlayerInfoPanelBehavior InstantiatePlayerInfoPanel(int index = 0)
		{
			PlayerInfoPanelBehavior behavior = Spawn<PlayerInfoPanelBehavior>(PlayerInfoPanelNetworkObject, index, null, null);
			behavior.Initialize(new Generated.PlayerInfoPanelNetworkObject(Networker, behavior, index));
			return behavior;
		}

		/// <summary>
		/// Builds the engine side of an object the other side created: the prefab named by its
		/// create code, placed where the creator put it when the creator sent its transform.
		/// </summary>
		void INetworkObjectFactory.NetworkCreateObject(NetWorker networker, int identity, uint id, FrameStream frame, Action<NetworkObject> callback)
		{
			NetworkObject obj;
			GameObject[] prefabs;
			switch (identity)
			{
				case Generated.EnemyNetworkObject.IDENTITY:
					obj = new Generated.EnemyNetworkObject(networker, id, frame);
					prefabs = EnemyNetworkObject;
					break;
				case Generated.FishNetworkObject.IDENTITY:
					obj = new Generated.FishNetworkObject(networker, id, frame);
					prefabs = FishNetworkObject;
					break;
				case Generated.PickupNetworkObject.IDENTITY:
					obj = new Generated.PickupNetworkObject(networker, id, frame);
					prefabs = PickupNetworkObject;
					break;
				case Generated.PlayerNetworkObject.IDENTITY:
					obj = new Generated.PlayerNetworkObject(networker, id, frame);
					prefabs = PlayerNetworkObject;
					break;
				case Generated.PlayerInfoPanelNetworkObject.IDENTITY:
					obj = new Generated.PlayerInfoPanelNetworkObject(networker, id, frame);
					prefabs = PlayerInfoPanelNetworkObject;
					break;
				case Generated.WorldNetworkObject.IDENTITY:
					obj = new Generated.WorldNetworkObject(networker, id, frame);
					prefabs = WorldNetworkObject;
					break;
				default:
					BMSLog.LogWarning("No network object type has the identity " + identity);
					return;
			}

			if (prefabs == null || obj.CreateCode < 0 || obj.CreateCode >= prefabs.Length || !prefabs[obj.CreateCode])
			{
				// The object still exists in the session; only its engine side is missing here.
				BMSLog.LogWarning("No prefab " + obj.CreateCode + " is listed for " + obj.GetType().Name);
				callback(obj);
				return;
			}

			// The copy lives as long as its network object, across scene loads, like the manager;
			// it goes when the object is destroyed or the session ends.
			// Placed before it wakes, so an enemy's home is where the creator put it.
			GameObject go;
			if (obj.Metadata != null)
			{
				BMSByte metadata = new BMSByte().Append(obj.Metadata);
				Vector3 position = UnityObjectMapper.Instance.Map<Vector3>(metadata);
				go = Instantiate(prefabs[obj.CreateCode], position, UnityObjectMapper.Instance.Map<Quaternion>(metadata));
			}
			else
			{
				go = Instantiate(prefabs[obj.CreateCode]);
			}
			DontDestroyOnLoad(go);
			NetworkBehavior behavior = go.GetComponent<NetworkBehavior>();
			_started.Add(behavior);
			behavior.Initialize(obj);
			callback(obj);
		}

		private T Spawn<T>(GameObject[] prefabs, int index, Vector3? position, Quaternion? rotation) where T : NetworkBehavior
		{
			GameObject go = Instantiate(prefabs[index]);
			_started.Add(go.GetComponent<T>());
			if (position.HasValue)
			{
				go.transform.position = position.Value;
			}
			if (rotation.HasValue)
			{
				go.transform.rotation = rotation.Value;
			}
			return go.GetComponent<T>();
		}

		/// <summary>
		/// The spawned object's position then rotation, for the other side to place its copy.
		/// </summary>
		private static byte[] TransformMetadata(NetworkBehavior behavior, bool sendTransform)
		{
			if (!sendTransform)
			{
				return null;
			}
			BMSByte metadata = new BMSByte();
			UnityObjectMapper.Instance.MapBytes(metadata, behavior.transform.position, behavior.transform.rotation);
			return metadata.CompressBytes();
		}
	}
}
