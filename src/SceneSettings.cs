/*
 * A per-scene settings asset that also caches scene data captured in the editor. Two inspector
 * buttons fill it from the open scene. One records the placed decorations under the object named
 * "Pre-Placed". The other copies the farming attributes of each DataTile in the game manager's
 * data tilemap into a dictionary keyed by cell. Each press rebuilds its collection from scratch,
 * so nothing stale survives.
 */
using System.Collections.Generic;
using ZeroFormatter;

using UnityEngine;
using UnityEngine.Tilemaps;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace Wish
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SceneSettings", menuName = "SceneSettings", order = 11)]
    public class SceneSettings : Sirenix.OdinInspector.SerializedScriptableObject
    {
        public string sceneName;
        public MapType mapType;
        public TownType townType;
        public bool interior;
        public bool hasOceanForageables = false;
        public float globalLightMultiplier = 1;
        public bool hasDayCycle = true;
        public float treeInitialSpawnRate = 1.0f;
        public float treeRespawnRate = 0.1f;

        [ListDrawerSettings(Expanded = false)]
        public List<DecorationSpot> prePlacedDecorations;

        [HideInInspector]
        public Dictionary<Vector2Int, SerializedDataTile> dataTileMap;

        [Button]
        public void GetPreplacedDecorations()
        {
            prePlacedDecorations = new List<DecorationSpot>();
            // GameObject.Find only sees active objects, and GetComponentsInChildren without
            // arguments skips inactive children, so hidden decorations are not recorded.
            Decoration[] decorations = GameObject.Find("Pre-Placed").GetComponentsInChildren<Decoration>();
            foreach (var decoration in decorations)
            {
                if (decoration.placed)
                {
                    decoration.GetPosition();
                    prePlacedDecorations.Add(new DecorationSpot { position = decoration.Position, id = decoration.placeable._itemData.id });
                }
            }
        }

        [Button]
        public void SerializeDataTileMap()
        {
            dataTileMap = new Dictionary<Vector2Int, SerializedDataTile>();
            BoundsInt bounds = GameManager.Instance.dataLayer.cellBounds;
            // GetTilesBlock returns the cells with x varying fastest, which is why the index below
            // is x + y * size.x.
            var baseTilesBlock = GameManager.Instance.dataLayer.GetTilesBlock(bounds);
            for (int x = 0; x < bounds.size.x; x++)
            {
                for (int y = 0; y < bounds.size.y; y++)
                {
                    TileBase tile = baseTilesBlock[x + y * bounds.size.x];
                    if (tile != null)
                    {
                        DataTile dataTile;
                        if ((dataTile = tile as DataTile) != null)
                        {
                            // Keys are offsets from bounds.min, not tilemap cell coordinates: if
                            // bounds start at (-5, -3), cell (-5, -3) is stored under (0, 0).
                            // Empty cells and tiles that are not DataTile get no entry.
                            dataTileMap[new Vector2Int(x, y)] = new SerializedDataTile
                            {
                                farmable = dataTile.farmable,
                                foliageType = dataTile.foliageType,
                                forageType = dataTile.forageType,
                                placementType = dataTile.placementType,
                                treeType = dataTile.treeType,
                                waterType = dataTile.waterType,
                            };
                        }
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class DecorationSpot
    {
        public Vector3Int position;
        public int id;
    }
}
