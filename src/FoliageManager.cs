using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Grows the world's natural things from the scenes' data tiles: trees on tree tiles and
    /// forageables on forage tiles (placed as saved decorations through the GameManager, in every
    /// scene), their overnight respawn, and the grass drawn on foliage tiles of the active scene.
    /// </summary>
    public class FoliageManager : SingletonBehaviour<FoliageManager>
    {
        /// <summary>
        /// Item id of the tree decoration grown on each kind of tree tile.
        /// </summary>
        [SerializeField] private Dictionary<TreeType, int> treeDecorations = new Dictionary<TreeType, int>();

        /// <summary>
        /// Forageable decorations that may appear on each kind of forage tile, as a weighted table
        /// of their item data.
        /// </summary>
        [SerializeField] private Dictionary<ForageType, RandomArray> forageables = new Dictionary<ForageType, RandomArray>();

        [SerializeField] private float forageableInitialSpawnRate = 0.5f;
        [SerializeField] private float forageableRespawnRate = 0.1f;

        /// <summary>
        /// Grass drawn on each kind of foliage tile.
        /// </summary>
        [SerializeField] private Dictionary<FoliageType, GameObject> foliagePrefabs = new Dictionary<FoliageType, GameObject>();

        private Transform _foliageContainer;

        /// <summary>
        /// World flag set once a scene's initial trees and forageables have been grown.
        /// </summary>
        private static string InitialFoliageKey(int scene) => "InitialFoliage" + scene;

        public void SpawnInitialTrees()
        {
            foreach (KeyValuePair<int, SceneSettings> scene in SceneSettingsManager.Instance.sceneDictionary)
            {
                SpawnTrees(scene.Key, scene.Value, scene.Value.treeInitialSpawnRate);
                MarkInitialFoliage(scene.Key);
            }
        }

        public void SpawnInitialForageables()
        {
            foreach (KeyValuePair<int, SceneSettings> scene in SceneSettingsManager.Instance.sceneDictionary)
            {
                SpawnForageables(scene.Key, scene.Value, forageableInitialSpawnRate);
                MarkInitialFoliage(scene.Key);
            }
        }

        /// <summary>
        /// Grows the active scene's initial trees and forageables, once per world; later calls
        /// (it is called every frame on the farm) do nothing.
        /// </summary>
        public void SpawnInitialFoliage()
        {
            GameSave gameSave = SingletonBehaviour<GameSave>.Instance;
            int scene = ScenePortalManager.ActiveSceneIndex;
            if (!gameSave || gameSave.CurrentWorld == null || gameSave.GetProgressBoolWorld(InitialFoliageKey(scene)))
            {
                return;
            }
            if (SceneSettingsManager.Instance.sceneDictionary.TryGetValue(scene, out SceneSettings settings))
            {
                SpawnTrees(scene, settings, settings.treeInitialSpawnRate);
                SpawnForageables(scene, settings, forageableInitialSpawnRate);
            }
            MarkInitialFoliage(scene);
        }

        /// <summary>
        /// Each free forage tile may grow a forageable, and each free tree tile a tree, at the
        /// scenes' respawn rates.
        /// </summary>
        public void SpawnForageablesOvernight()
        {
            foreach (KeyValuePair<int, SceneSettings> scene in SceneSettingsManager.Instance.sceneDictionary)
            {
                SpawnForageables(scene.Key, scene.Value, forageableRespawnRate);
                SpawnTrees(scene.Key, scene.Value, scene.Value.treeRespawnRate);
            }
        }

        /// <summary>
        /// Draws grass on the active scene's foliage tiles that no decoration stands on, replacing
        /// the grass of the previous scene.
        /// </summary>
        public void InitializeFoliage()
        {
            if (_foliageContainer)
            {
                Destroy(_foliageContainer.gameObject);
            }
            _foliageContainer = new GameObject("Foliage").transform;

            GameManager gameManager = SingletonBehaviour<GameManager>.Instance;
            if (!gameManager || !gameManager.dataLayer)
            {
                return;
            }
            BoundsInt bounds = gameManager.dataLayer.cellBounds;
            var tiles = gameManager.dataLayer.GetTilesBlock(bounds);
            for (int x = 0; x < bounds.size.x; x++)
            {
                for (int y = 0; y < bounds.size.y; y++)
                {
                    DataTile tile = tiles[x + y * bounds.size.x] as DataTile;
                    if (tile == null || !foliagePrefabs.TryGetValue(tile.foliageType, out GameObject prefab) || !prefab)
                    {
                        continue;
                    }
                    Vector3Int cell = new Vector3Int(bounds.min.x + x, bounds.min.y + y, 0);
                    if (gameManager.TryGetObject(cell, out Decoration _))
                    {
                        continue;
                    }
                    // Tile centre, y stretched by √2 for the tilted view and lifted by the ground.
                    Vector2 centre = new Vector2(cell.x + 0.5f, (cell.y + 0.5f) * Constants.SQRT_TWO);
                    float depth = gameManager.Depth(centre);
                    Instantiate(prefab, new Vector3(centre.x, centre.y + depth, depth), Quaternion.identity, _foliageContainer);
                }
            }
        }

        private void SpawnTrees(int scene, SceneSettings settings, float chance)
        {
            if (settings == null || settings.dataTileMap == null)
            {
                return;
            }
            foreach (KeyValuePair<Vector2Int, SerializedDataTile> tile in settings.dataTileMap)
            {
                if (tile.Value.treeType == TreeType.None || !treeDecorations.TryGetValue(tile.Value.treeType, out int id))
                {
                    continue;
                }
                if (Random.value < chance)
                {
                    Place(tile.Key, id, scene);
                }
            }
        }

        private void SpawnForageables(int scene, SceneSettings settings, float chance)
        {
            if (settings == null || settings.dataTileMap == null)
            {
                return;
            }
            foreach (KeyValuePair<Vector2Int, SerializedDataTile> tile in settings.dataTileMap)
            {
                ForageType forageType = tile.Value.forageType;
                if (forageType == ForageType.None || !forageables.TryGetValue(forageType, out RandomArray table))
                {
                    continue;
                }
                // Ocean finds only wash up in scenes that have them.
                if ((forageType == ForageType.Ocean || forageType == ForageType.OceanTreasureChest) && !settings.hasOceanForageables)
                {
                    continue;
                }
                if (Random.value < chance)
                {
                    ItemData forageable = table.RandomItem(out int _);
                    if (forageable)
                    {
                        Place(tile.Key, forageable.id, scene);
                    }
                }
            }
        }

        /// <summary>
        /// Places the decoration on the tile unless something already stands there.
        /// </summary>
        private static void Place(Vector2Int tile, int id, int scene)
        {
            SingletonBehaviour<GameManager>.Instance.SetDecorationSubTile(
                new Vector3Int(tile.x * GameManager.tileSize, tile.y * GameManager.tileSize, 0),
                id, scene, null, true, true, true, false, false);
        }

        private static void MarkInitialFoliage(int scene)
        {
            GameSave gameSave = SingletonBehaviour<GameSave>.Instance;
            if (gameSave && gameSave.CurrentWorld != null)
            {
                gameSave.SetProgressBoolWorld(InitialFoliageKey(scene), true, true);
            }
        }
    }
}
