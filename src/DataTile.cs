/*
 * Stores per-cell map data on a tile (tree type, a farmable flag, forage, water, placement and
 * foliage types) instead of visuals. When the tilemap asks for tile data, every tile draws
 * GameManager's shared data sprite tinted translucent white on GameManager's data layer. Clone
 * copies the six fields into a new tile. SerializedDataTile holds the same six fields as a plain
 * struct, and ToDataTile rebuilds a tile from them.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Wish
{
    [Serializable]
    public class DataTile : TileBase, ICloneable
    {
        public TreeType treeType;
        public bool farmable;
        public ForageType forageType;

        public WaterType waterType;

        public PlacementType placementType;

        public FoliageType foliageType;

        public override void GetTileData(Vector3Int location, ITilemap tilemap, ref TileData tileData)
        {
            tileData.color = Color.blue;
            tileData.flags = TileFlags.None;
            tileData.sprite = GameManager.Instance.dataTileSprite;
            var color = ColorByBrushType();
            tileData.color = color;
            // Tile flags on the data layer are cleared before SetColor, because Unity ignores
            // SetColor on a cell whose tile has the LockColor flag.
            GameManager.Instance.dataLayer.SetTileFlags(location, TileFlags.None);
            GameManager.Instance.dataLayer.SetColor(location, color);
        }

        /// <summary>
        /// Reads none of the tile's fields, so every data tile gets the same white at 20% alpha.
        /// </summary>
        Color ColorByBrushType()
        {
            var colorToReturn = Color.white;
            colorToReturn.a = .2f;
            return colorToReturn;
        }


        public object Clone()
        {
            DataTile newTile = new DataTile
            {
                treeType = treeType,
                farmable = farmable,
                forageType = forageType,
                waterType = waterType,
                placementType = placementType,
                foliageType = foliageType
            };
            return newTile;
        }
    }

    [Serializable]
    public struct SerializedDataTile
    {
        public TreeType treeType;
        public bool farmable;
        public ForageType forageType;
        public WaterType waterType;
        public PlacementType placementType;
        public FoliageType foliageType;

        /// <summary>
        /// Copies the six fields one by one into a new DataTile, matching what Clone copies.
        /// </summary>
        public DataTile ToDataTile() => new DataTile
        {
            farmable = farmable,
            foliageType = foliageType,
            forageType = forageType,
            placementType = placementType,
            treeType = treeType,
            waterType = waterType
        };
    }
}
