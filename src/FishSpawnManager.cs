/*
 * Keeps fish alive at the FishSpawner points of the active scene, spawning them by a random roll
 * that gets less likely as more fish exist. Start builds a name-to-prefab lookup from _fish and,
 * when a NetworkManager exists, subscribes RegisterFish so networked fish get recorded by ID.
 * Initialize runs on each scene load: it finds the spawners, gives them IDs, reattaches fish
 * already recorded under those IDs, and restarts SpawnRoutine. currentFishDictionary is shared by
 * all of these. Local spawning and RegisterFish write to it, and each loop pass removes destroyed
 * entries and recounts the fish that belong to the active scene.
 */
using BeardedManStudios.Forge.Networking.Generated;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BeardedManStudios.Forge.Networking.Unity;

namespace Wish
{
    public class FishSpawnManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Order matters: SpawnFishOnServer passes the prefab's index in this list to the network
        /// instantiation call.
        /// </summary>
        [SerializeField] private List<Fish> _fish;

        private FishSpawner[] _fishSpawners;

        /// <summary>
        /// Keyed by each prefab's object name, so spawner strings must match those names; if two
        /// prefabs share a name, the later one in _fish wins.
        /// </summary>
        private Dictionary<string, Fish> _fishDictionary = new Dictionary<string, Fish>();

        /// <summary>
        /// Maps a spawner ID to the fish spawned for it. Entries whose fish was destroyed stay
        /// until ResetCurrentFishDictionary removes them.
        /// </summary>
        private Dictionary<int, Fish> currentFishDictionary = new Dictionary<int, Fish>();

        private int spawnLimit = 5;

        /// <summary>
        /// Recomputed at the start of every SpawnRoutine pass, then raised by one for each
        /// successful spawn in that pass.
        /// </summary>
        private int numFish = 0;

        /// <summary>
        /// Base chance for each spawner visit; SpawnRoutine divides it by (2 × numFish + 1).
        /// </summary>
        private const float fishSpawnChance = 0.048f;

        /// <summary>
        /// Static switch read on every spawner visit; while false, no fish spawn but the loop keeps
        /// running.
        /// </summary>
        public static bool CanSpawnFish = true;

        private Coroutine _spawnRoutine;

        private void Start()
        {
            foreach (var fish in _fish)
            {
                _fishDictionary[fish.name] = fish;
            }

            // Without a NetworkManager, RegisterFish is never subscribed, and only local spawning
            // fills currentFishDictionary.
            if (!NetworkManager.Instance) return;
            AI.onAIInitialized += RegisterFish;
        }

        /// <summary>
        /// Ignores AI that is not a Fish. If the ID already maps to a live fish, the newcomer is
        /// destroyed, so each spawner ID keeps one fish. Otherwise the fish is stored and its home
        /// position set.
        /// </summary>
        public void RegisterFish(ushort id, AI ai)
        {
            if (ai is Fish fish)
            {
                if (currentFishDictionary.TryGetValue(id, out Fish value))
                {
                    if (value != null)
                    {
                        Destroy(fish.gameObject);
                        return;
                    }
                }
                currentFishDictionary[id] = fish;
                fish.SetHomePosition();
            }
        }

        public void Initialize()
        {
            // Stopping the old coroutine first keeps a single spawn loop running after repeated
            // scene loads.
            if (_spawnRoutine != null) StopCoroutine(_spawnRoutine);
            _fishSpawners = FindObjectsOfType<FishSpawner>();
            for (int i = 0; i < _fishSpawners.Length; i++)
            {
                var spawner = _fishSpawners[i];
                // ID is the spawner index plus 100 per scene index; for example, spawner 3 in
                // scene index 2 gets 203.
                spawner.ID = (ushort) (i + ScenePortalManager.ActiveSceneIndex * 100);
                // Fish kept through DontDestroyOnLoad are reattached here, so their spawner is not
                // refilled after the scene reloads.
                if (currentFishDictionary.TryGetValue(spawner.ID, out Fish value)) spawner.CurrentFish = value;
            }

            _spawnRoutine = StartCoroutine(SpawnRoutine());
        }

        public int Order => 1;

        public Fish SpawnFish(string fishName, Vector3 position, ushort spawnerID)
        {
            // Single player spawns a plain instance; multiplayer goes through the network
            // instantiation path.
            if (!GameManager.Multiplayer) return SpawnFishLocal(fishName, position, spawnerID);
            return SpawnFishOnServer(fishName, position, spawnerID);
        }

        public Fish SpawnFishLocal(string fishName, Vector3 position, ushort spawnerID)
        {
            // Returns null when fish spawning is off in the play settings or the name has no
            // prefab; SpawnRoutine checks for that.
            if (PlaySettingsManager.PlaySettings.spawnFish && _fishDictionary.TryGetValue(fishName, out Fish f))
            {
                Fish fish = Instantiate(f, position, Quaternion.identity);
                // Scene tags the fish with its home scene; ResetCurrentFishDictionary counts only
                // fish whose Scene equals the active scene.
                fish.Scene = ScenePortalManager.ActiveSceneName;
                currentFishDictionary[spawnerID] = fish;
                fish.SetID(spawnerID);
                DontDestroyOnLoad(fish.gameObject);
                return fish;
            }
            else
            {
                return null;
            }
        }

        public Fish SpawnFishOnServer(string fishName, Vector3 position, ushort spawnerID)
        {
            if (PlaySettingsManager.PlaySettings.spawnFish && _fishDictionary.TryGetValue(fishName, out Fish f))
            {
                // Unlike SpawnFishLocal, this path does not write currentFishDictionary itself;
                // recording is left to RegisterFish.
                var fish = NetworkManager.Instance.InstantiateFish(_fish.IndexOf(f), position, null, true);
                var spawnFish = fish.GetComponent<Fish>();
                // SetID waits until the network object raises networkStarted instead of running
                // right away.
                fish.networkStarted += delegate
                {
                    spawnFish.SetID(spawnerID);
                };
                spawnFish.Scene = ScenePortalManager.ActiveSceneName;
                DontDestroyOnLoad(spawnFish.gameObject);
                return spawnFish;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loops forever. Each pass recounts fish and, if under spawnLimit, visits every spawner in
        /// shuffled order, waiting 0.25 s after each. A pass over 8 spawners therefore takes about
        /// 8 × 0.25 + 0.25 = 2.25 s.
        /// </summary>
        private System.Collections.IEnumerator SpawnRoutine()
        {
            while (true)
            {
                ResetCurrentFishDictionary();
                if (_fishSpawners.Length > 0 && numFish < spawnLimit)
                {
                    List<int> indices = Enumerable.Range(0, _fishSpawners.Length).ToList();
                    indices.Shuffle();
                    foreach (int i in indices)
                    {
                        if (i >= 0 && i < _fishSpawners.Length)
                        {
                            var spawner = _fishSpawners[i];
                            if (spawner == null) continue;
                            if (CanSpawnFish && spawner.CurrentFish == null)
                            {
                                // A spawner is refilled only when both its own CurrentFish and its
                                // dictionary entry are empty or destroyed.
                                if (!currentFishDictionary.TryGetValue(spawner.ID, out Fish value) || value == null)
                                {
                                    // Worked chance: with 0 fish it is 0.048 (4.8%); with 2 fish
                                    // it is 0.048 / 5 = 0.96%; with 4 fish it is 0.048 / 9 ≈
                                    // 0.53%.
                                    if (Random.value < fishSpawnChance / (numFish * 2f + 1f))
                                    {
                                        var fish = SpawnFish(spawner.GetFish(), spawner.transform.position, spawner.ID);
                                        if (fish)
                                        {
                                            spawner.CurrentFish = fish;
                                            numFish++;
                                        }
                                    }
                                }
                            }
                        }
                        yield return new WaitForSeconds(0.25f);
                    }
                }
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Sets numFish to the number of live fish in the active scene and removes entries whose
        /// fish was destroyed (Unity null).
        /// </summary>
        private void ResetCurrentFishDictionary()
        {
            numFish = 0;
            // The keys are copied to a list first, so entries can be removed while iterating.
            foreach (var key in currentFishDictionary.Keys.ToList())
            {
                if (currentFishDictionary.TryGetValue(key, out Fish value))
                {
                    if (value == null)
                    {
                        currentFishDictionary.Remove(key);
                    }
                    else if (value.Scene.Equals(ScenePortalManager.ActiveSceneName))
                    {
                        numFish++;
                    }
                }
            }
        }
    }
}
