using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Keeps the placed decorations of the active scene on a grid of sub-tiles (six per tile),
    /// reads the per-tile flags of the data layer, places, deletes and saves decorations in the
    /// world's save, and carries the session flags (multiplayer, host, scene transition, quitting).
    /// </summary>
    public class GameManager : SingletonBehaviour<GameManager>, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Sub-tiles per tile along each axis.
        /// </summary>
        public const int tileSize = 6;

        public static bool Multiplayer;
        public static bool Host;

        /// <summary>
        /// The one who keeps the world: the single player, or the host of a multiplayer game.
        /// </summary>
        public static bool Owner => !Multiplayer || Host;

        public static bool ApplicationQuitting { get; private set; }
        public static bool SceneTransitioning { get; set; }

        /// <summary>
        /// Raised once by Initialize when a scene is ready, then cleared, so each subscriber runs
        /// once per scene load.
        /// </summary>
        public static UnityAction onGameManagerInitialized;

        /// <summary>
        /// A decoration was placed here: sub-tile position, item id, scene, meta.
        /// </summary>
        public static UnityAction<Vector3Int, int, int, byte[]> onDecorationPlaced;

        /// <summary>
        /// A decoration's meta changed: sub-tile position, scene, new meta. The world save is
        /// updated from it.
        /// </summary>
        public static UnityAction<Vector3Int, int, byte[]> onDecorationMetaUpdated;

        /// <summary>
        /// A decoration was deleted: sub-tile position, scene.
        /// </summary>
        public static UnityAction<Vector3Int, int> onDecorationDeleted;

        private static Transform _decorationContainer;

        /// <summary>
        /// Parent of the spawned decorations of the active scene, made on first use in that scene.
        /// </summary>
        public static Transform DecorationContainer
        {
            get
            {
                if (!_decorationContainer)
                {
                    _decorationContainer = new GameObject("Decorations").transform;
                }
                return _decorationContainer;
            }
        }

        /// <summary>
        /// Tilemap of DataTiles, one per tile, holding the placement and terrain flags.
        /// </summary>
        public Tilemap dataLayer;
        public Sprite dataTileSprite;

        /// <summary>
        /// Decoration prefab spawned for each placeable item id.
        /// </summary>
        [SerializeField] private Dictionary<int, Decoration> decorationPrefabs = new Dictionary<int, Decoration>();

        /// <summary>
        /// Layers whose colliders form the ground that Depth and Normal measure.
        /// </summary>
        [SerializeField] private LayerMask groundLayers = Physics.DefaultRaycastLayers;

        /// <summary>
        /// The in-world interface shown and hidden by EnableUI and DisableUI.
        /// </summary>
        [SerializeField] private CanvasGroup ui;

        /// <summary>
        /// Every sub-tile covered by a live decoration of the active scene, keyed by (x, y, layer).
        /// Layer 0 is the ground, 1 a table top, -1 a rug.
        /// </summary>
        public Dictionary<Vector3Int, Decoration> objects = new Dictionary<Vector3Int, Decoration>();

        /// <summary>
        /// Where each registered decoration sits on the grid: origin (with layer) and size.
        /// Keyed by reference, since destroyed decorations compare equal to each other.
        /// </summary>
        private Dictionary<Decoration, KeyValuePair<Vector3Int, Vector2Int>> footprints = new Dictionary<Decoration, KeyValuePair<Vector3Int, Vector2Int>>(ReferenceEqualityComparer.Instance);
        private bool updatingOvernight;
        private Tween uiTween;

        public int Order => 50;

        private void Awake()
        {
            onDecorationMetaUpdated -= SaveDecorationMeta;
            onDecorationMetaUpdated += SaveDecorationMeta;
        }

        /// <summary>
        /// Runs when a scene has loaded: forgets decorations gone with the old scene, keeps the
        /// world save in step with meta updates, spawns the saved decorations of the area a game
        /// starts in (a portal's scene change asks for them through the event), then raises
        /// onGameManagerInitialized once.
        /// </summary>
        public void Initialize()
        {
            foreach (var dead in footprints.Keys.Where(decoration => !decoration).ToList())
            {
                RemoveFootprint(dead);
            }
            foreach (var cell in objects.Where(pair => !pair.Value).Select(pair => pair.Key).ToList())
            {
                objects.Remove(cell);
            }

            onDecorationMetaUpdated -= SaveDecorationMeta;
            onDecorationMetaUpdated += SaveDecorationMeta;

            if (!SingletonBehaviour<ScenePortalManager>.Instance.FinishedLoadingInitialScenes)
            {
                SingletonBehaviour<GameSave>.Instance.LoadDecorations();
            }

            UnityAction initialized = onGameManagerInitialized;
            onGameManagerInitialized = null;
            initialized?.Invoke();
        }

        private void OnApplicationQuit()
        {
            ApplicationQuitting = true;
        }

        #region Data layer

        private DataTile GetDataTile(Vector2Int position)
        {
            return dataLayer ? dataLayer.GetTile(new Vector3Int(position.x, position.y, 0)) as DataTile : null;
        }

        public bool IsFarmableDataTile(Vector2Int position)
        {
            DataTile tile = GetDataTile(position);
            return tile != null && tile.farmable;
        }

        public bool HasWater(Vector2Int position)
        {
            DataTile tile = GetDataTile(position);
            return tile != null && tile.waterType != WaterType.None;
        }

        /// <summary>
        /// True when the tile's data allows this kind of placement (ground or wall).
        /// </summary>
        public bool CanPlaceDecoration(Vector2Int position, PlacementType placementType)
        {
            DataTile tile = GetDataTile(position);
            return tile != null && placementType != PlacementType.None && tile.placementType == placementType;
        }

        /// <summary>
        /// Height of the ground at a world position, as the z of the ground there (toward the
        /// camera is negative); 0 where there is no ground. The view is tilted 45°, so a point
        /// at depth d is drawn d higher: the ray runs along (0, 1, 1).
        /// </summary>
        public float Depth(Vector2 position)
        {
            return GroundHit(position, out RaycastHit hit) ? hit.point.z : 0f;
        }

        /// <summary>
        /// The ground's unit normal at a world position, turned so flat ground gives (0, 0, 1);
        /// (0, 0, 1) where there is no ground.
        /// </summary>
        public Vector3 Normal(Vector3 position)
        {
            return GroundHit(position, out RaycastHit hit) ? new Vector3(-hit.normal.x, -hit.normal.y, -hit.normal.z) : new Vector3(0, 0, 1);
        }

        private bool GroundHit(Vector2 position, out RaycastHit hit)
        {
            Ray ray = new Ray(new Vector3(position.x, position.y - 100f, -100f), new Vector3(0, 1, 1));
            return Physics.Raycast(ray, out hit, float.PositiveInfinity, groundLayers);
        }

        #endregion

        #region Decoration grid

        /// <summary>
        /// Registers the decoration on every sub-tile of its footprint, moving it if it was
        /// registered elsewhere.
        /// </summary>
        public void SetObjectSubTile(Vector3Int position, Vector2Int size, Decoration decoration)
        {
            RemoveFootprint(decoration);
            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    objects[new Vector3Int(position.x + x, position.y + y, position.z)] = decoration;
                }
            }
            footprints[decoration] = new KeyValuePair<Vector3Int, Vector2Int>(position, size);
        }

        private void RemoveFootprint(Decoration decoration)
        {
            if (!footprints.TryGetValue(decoration, out var area))
            {
                return;
            }
            Vector3Int origin = area.Key;
            for (int x = 0; x < area.Value.x; x++)
            {
                for (int y = 0; y < area.Value.y; y++)
                {
                    Vector3Int cell = new Vector3Int(origin.x + x, origin.y + y, origin.z);
                    if (objects.TryGetValue(cell, out Decoration there) && ReferenceEquals(there, decoration))
                    {
                        objects.Remove(cell);
                    }
                }
            }
            footprints.Remove(decoration);
        }

        /// <summary>
        /// The live decoration of type T covering this sub-tile, if any.
        /// </summary>
        public bool TryGetObjectSubTile<T>(Vector3Int position, out T decoration) where T : Decoration
        {
            decoration = objects.TryGetValue(position, out Decoration found) && found ? found as T : null;
            return decoration != null;
        }

        /// <summary>
        /// The first live decoration of type T covering any sub-tile of this tile (tile units).
        /// </summary>
        public bool TryGetObject<T>(Vector3Int position, out T decoration) where T : Decoration
        {
            for (int x = 0; x < tileSize; x++)
            {
                for (int y = 0; y < tileSize; y++)
                {
                    if (TryGetObjectSubTile(new Vector3Int(position.x * tileSize + x, position.y * tileSize + y, position.z), out decoration))
                    {
                        return true;
                    }
                }
            }
            decoration = null;
            return false;
        }

        /// <summary>
        /// Live decorations covering the footprint, other than the one being placed.
        /// </summary>
        private List<Decoration> Overlapping(Vector3Int position, Vector2Int size, Decoration self)
        {
            List<Decoration> found = new List<Decoration>();
            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    if (objects.TryGetValue(new Vector3Int(position.x + x, position.y + y, position.z), out Decoration there) &&
                        there && !ReferenceEquals(there, self) && !found.Contains(there))
                    {
                        found.Add(there);
                    }
                }
            }
            return found;
        }

        private bool Blocked(Vector3Int position, Vector2Int size, bool canDestroyDecorations, Decoration self)
        {
            return Overlapping(position, size, self).Any(there => !(canDestroyDecorations && there.canBeDestroyedFromDecoration));
        }

        /// <summary>
        /// Checks whether the decoration may stand at this sub-tile position of the active scene.
        /// The layer is chosen here: a table top (1) for table items over a table with room, a rug
        /// (-1), otherwise the ground (0). Ground and rug spots need every tile under the footprint
        /// to allow the placement (wall items need wall tiles), and no other decoration on the
        /// same layer unless it may be destroyed by placing.
        /// </summary>
        public void InvalidDecorationPlacement(ref Vector3Int position, Decoration decoration, bool ignoreDecorations, bool canDestroyDecorations, ref bool canBePlaced)
        {
            canBePlaced = false;
            if (!decoration)
            {
                return;
            }

            position.z = 0;
            if (decoration.placeableOnTables && TryGetObjectSubTile(position, out Table table) && FitsOnTable(table, position, decoration.size))
            {
                position.z = 1;
            }
            else if (decoration.placeableAsRug)
            {
                position.z = -1;
            }

            if (position.z != 1)
            {
                PlacementType placementType = decoration.placeableOnWalls ? PlacementType.Wall : PlacementType.Ground;
                int minX = (int)System.Math.Floor(position.x / (float)tileSize);
                int minY = (int)System.Math.Floor(position.y / (float)tileSize);
                int maxX = (int)System.Math.Floor((position.x + decoration.size.x - 1) / (float)tileSize);
                int maxY = (int)System.Math.Floor((position.y + decoration.size.y - 1) / (float)tileSize);
                for (int x = minX; x <= maxX; x++)
                {
                    for (int y = minY; y <= maxY; y++)
                    {
                        if (!CanPlaceDecoration(new Vector2Int(x, y), placementType))
                        {
                            return;
                        }
                    }
                }
            }

            if (!ignoreDecorations && Blocked(position, decoration.size, canDestroyDecorations, decoration))
            {
                return;
            }
            canBePlaced = true;
        }

        private static bool FitsOnTable(Table table, Vector3Int position, Vector2Int size)
        {
            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    if (!table.CanPlaceDecoration(new Vector3Int(position.x + x, position.y + y, 0)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region Placing and deleting

        /// <summary>
        /// Places in the active scene; see the overload with a scene.
        /// </summary>
        public Decoration SetDecorationSubTile(Vector3Int position, int id, byte[] meta, bool add = true, bool send = true, bool netSpawn = true, bool force = false, bool canDestroyDecorations = false)
        {
            return SetDecorationSubTile(position, id, ScenePortalManager.ActiveSceneIndex, meta, add, send, netSpawn, force, canDestroyDecorations);
        }

        /// <summary>
        /// Places the decoration of item id at a sub-tile position of a scene.
        /// Unless forced, a spot taken by another decoration (in the active scene: on the grid;
        /// elsewhere: in the save) refuses it; with canDestroyDecorations the destroyable ones in
        /// the way are deleted instead. add records it with its meta in the world's decorations,
        /// netSpawn spawns it when the scene is the active one (the spawned decoration is
        /// returned, else null), and send raises onDecorationPlaced.
        /// </summary>
        public Decoration SetDecorationSubTile(Vector3Int position, int id, int sceneIndex, byte[] meta, bool add, bool send, bool netSpawn, bool force, bool canDestroyDecorations)
        {
            if (!decorationPrefabs.TryGetValue(id, out Decoration prefab) || !prefab)
            {
                return null;
            }

            bool activeScene = sceneIndex == ScenePortalManager.ActiveSceneIndex;
            WorldData world = SingletonBehaviour<GameSave>.Instance ? SingletonBehaviour<GameSave>.Instance.CurrentWorld : null;
            KeyTuple<ushort, ushort, sbyte> key = new KeyTuple<ushort, ushort, sbyte>((ushort)position.x, (ushort)position.y, (sbyte)position.z);

            if (!force)
            {
                if (activeScene)
                {
                    if (Blocked(position, prefab.size, canDestroyDecorations, null))
                    {
                        return null;
                    }
                }
                else if (world != null && world.Decorations.TryGetValue((short)sceneIndex, out var saved) && saved.ContainsKey(key))
                {
                    return null;
                }
            }

            if (activeScene && canDestroyDecorations)
            {
                foreach (Decoration there in Overlapping(position, prefab.size, null).Where(there => there.canBeDestroyedFromDecoration))
                {
                    DeleteObjectSubTile(there.Position, there.size, sceneIndex, false, send);
                }
            }

            DecorationPositionData data = new DecorationPositionData
            {
                x = (ushort)position.x,
                y = (ushort)position.y,
                z = (sbyte)position.z,
                id = id,
                sceneID = (short)sceneIndex,
                meta = meta
            };

            if (add && world != null)
            {
                if (!world.Decorations.TryGetValue((short)sceneIndex, out var sceneDecorations))
                {
                    sceneDecorations = new Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>();
                    world.Decorations[(short)sceneIndex] = sceneDecorations;
                }
                sceneDecorations[key] = data;
            }

            Decoration decoration = null;
            if (netSpawn && activeScene)
            {
                decoration = SpawnDecoration(prefab, position, data);
            }

            if (send)
            {
                onDecorationPlaced?.Invoke(position, id, sceneIndex, meta);
            }
            return decoration;
        }

        private Decoration SpawnDecoration(Decoration prefab, Vector3Int position, DecorationPositionData data)
        {
            Decoration decoration = Instantiate(prefab, WorldPosition(position), Quaternion.identity, DecorationContainer);
            decoration.gameObject.SetActive(true);
            decoration.id = data.id;
            decoration.sceneID = data.sceneID;
            decoration.placed = true;
            decoration.Position = position;
            decoration.SetMeta(data);
            return decoration;
        }

        /// <summary>
        /// World position of a sub-tile: x/6, and y/6 stretched by √2 for the tilted view, lifted
        /// by the ground's depth (and by the table's height on a table top).
        /// </summary>
        private Vector3 WorldPosition(Vector3Int position)
        {
            float x = position.x / (float)tileSize;
            float y = position.y / (float)tileSize * Constants.SQRT_TWO;
            float depth = Depth(new Vector2(x, y));
            if (position.z == 1 && TryGetObjectSubTile(new Vector3Int(position.x, position.y, 0), out Table table))
            {
                depth -= table.Height(position);
            }
            return new Vector3(x, y + depth, depth);
        }

        /// <summary>
        /// Removes the decoration at a sub-tile position of a scene from the world's save and, in
        /// the active scene, from the grid and the world (drop gives its item back as a pickup).
        /// send raises onDecorationDeleted.
        /// </summary>
        public void DeleteObjectSubTile(Vector3Int position, Vector2Int size, int sceneIndex, bool drop = false, bool send = false)
        {
            WorldData world = SingletonBehaviour<GameSave>.Instance ? SingletonBehaviour<GameSave>.Instance.CurrentWorld : null;
            if (world != null && world.Decorations.TryGetValue((short)sceneIndex, out var sceneDecorations))
            {
                sceneDecorations.Remove(new KeyTuple<ushort, ushort, sbyte>((ushort)position.x, (ushort)position.y, (sbyte)position.z));
            }

            if (sceneIndex == ScenePortalManager.ActiveSceneIndex)
            {
                if (objects.TryGetValue(position, out Decoration decoration) && decoration)
                {
                    RemoveFootprint(decoration);
                    if (drop && ItemDatabase.ValidID(decoration.id))
                    {
                        Pickup.Spawn(decoration.Center, decoration.id, 1);
                    }
                    Destroy(decoration.gameObject);
                }
                else
                {
                    for (int x = 0; x < size.x; x++)
                    {
                        for (int y = 0; y < size.y; y++)
                        {
                            objects.Remove(new Vector3Int(position.x + x, position.y + y, position.z));
                        }
                    }
                }
            }

            if (send)
            {
                onDecorationDeleted?.Invoke(position, sceneIndex);
            }
        }

        /// <summary>
        /// Keeps the world's saved meta in step with each decoration's meta update.
        /// </summary>
        private void SaveDecorationMeta(Vector3Int position, int sceneIndex, byte[] meta)
        {
            if (updatingOvernight)
            {
                return;
            }
            WorldData world = SingletonBehaviour<GameSave>.Instance ? SingletonBehaviour<GameSave>.Instance.CurrentWorld : null;
            world?.UpdateMeta(sceneIndex, position.x, position.y, position.z, meta);
        }

        #endregion

        #region Overnight

        /// <summary>
        /// Dries every watered farm tile of every scene back to hoed soil (TileManager.Hoe waters
        /// it again when it rains).
        /// </summary>
        public void UpdateWaterOvernight()
        {
            WorldData world = SingletonBehaviour<GameSave>.Instance ? SingletonBehaviour<GameSave>.Instance.CurrentWorld : null;
            if (world == null)
            {
                return;
            }
            foreach (var scene in world.FarmingInfo.ToList())
            {
                foreach (var tile in scene.Value.Where(t => t.Value == (byte)FarmingTileInfo.Watered).ToList())
                {
                    SingletonBehaviour<TileManager>.Instance.Hoe(new Vector2Int(tile.Key.Item1, tile.Key.Item2), scene.Key, false);
                }
            }
        }

        /// <summary>
        /// Runs each saved decoration's overnight update on its saved data: through the live
        /// decoration in the active scene (which then applies the new meta), elsewhere through
        /// its prefab. The results are written back to the save.
        /// </summary>
        public void UpdateDecorationsOvernight()
        {
            WorldData world = SingletonBehaviour<GameSave>.Instance ? SingletonBehaviour<GameSave>.Instance.CurrentWorld : null;
            if (world == null)
            {
                return;
            }
            updatingOvernight = true;
            try
            {
                foreach (var scene in world.Decorations.ToList())
                {
                    foreach (var entry in scene.Value.ToList())
                    {
                        DecorationPositionData data = entry.Value;
                        Vector3Int position = new Vector3Int(entry.Key.Item1, entry.Key.Item2, entry.Key.Item3);
                        bool live = scene.Key == ScenePortalManager.ActiveSceneIndex && TryGetObjectSubTile(position, out Decoration target) && target.Position == position;
                        Decoration decoration = live ? objects[position] : (decorationPrefabs.TryGetValue(data.id, out Decoration prefab) ? prefab : null);
                        if (!decoration)
                        {
                            continue;
                        }
                        decoration.UpdateMetaOvernight(ref data);
                        scene.Value[entry.Key] = data;
                        if (live)
                        {
                            decoration.SetMeta(data);
                        }
                    }
                }
            }
            finally
            {
                updatingOvernight = false;
            }
        }

        #endregion

        #region Interface

        public void EnableUI(bool fast)
        {
            FadeUI(1f, fast);
        }

        public void DisableUI(bool fast)
        {
            FadeUI(0f, fast);
        }

        private void FadeUI(float alpha, bool fast)
        {
            if (!ui)
            {
                return;
            }
            uiTween?.Kill();
            ui.blocksRaycasts = alpha > 0f;
            if (fast)
            {
                ui.alpha = alpha;
            }
            else
            {
                uiTween = ui.DOFade(alpha, 0.5f);
            }
        }

        #endregion
    }
}
