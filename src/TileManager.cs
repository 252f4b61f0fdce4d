/*
 * Keeps per-cell farming state and placed-tile state for the active scene, draws them on four
 * tilemaps found by name, and saves changes through GameSave. Actions such as Hoe, Water and
 * SetTile change the dictionaries and visuals only when the change is for the active scene, save
 * it in every case, and raise onFarm or onPlaceTile for listeners. Each visual update picks a
 * connected-tile variant from a four-bit neighbor mask and redraws the four neighbors once so
 * their edges match. Initialize must run after a scene loads to bind the tilemaps and the farm
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.Events;

namespace Wish
{
	public class TileManager : SingletonBehaviour<TileManager>, IInitializeOnSceneLoad
	{
		/// <summary>
		/// Cells with no entry count as blank for IsFarmable and as unfarmed for every other check.
		/// </summary>
		public Dictionary<Vector2Int, FarmingTileInfo> farmingData = new Dictionary<Vector2Int, FarmingTileInfo>();
		public Dictionary<Vector2Int, TileInfo> tileData = new Dictionary<Vector2Int, TileInfo>();

		[ListDrawerSettings(ShowPaging = false)]
		public List<TileBase> farmableTiles;
		[ListDrawerSettings(ShowPaging = false)]
		public List<TileBase> withergatefarmableTiles;
		[ListDrawerSettings(ShowPaging = false)]
		public List<TileBase> hoedTiles;
		[ListDrawerSettings(ShowPaging = false)]
		public List<TileBase> wateredTiles;

		[ListDrawerSettings(ShowPaging = false)]
		public List<List<TileBase>> tiles;

		/// <summary>
		/// Arguments are the cell, the scene index and the new state as a byte.
		/// </summary>
		public static UnityAction<Vector2Int, short, byte> onFarm;
		public static UnityAction<Vector2Int, short, byte> onPlaceTile;

		static FarmingTileInfo[] farmingChecks = { FarmingTileInfo.Farmable, FarmingTileInfo.Hoed, FarmingTileInfo.Watered };


		private Tilemap hoeTileMap;
		private Tilemap waterTileMap;

		private Tilemap farmingTileMap;
		private Tilemap tilesTileMap;

		/// <summary>
		/// Static, so the value set by the last Initialize picks the farmable tile set for all
		/// drawing.
		/// </summary>
		public static FarmType farmType;



		public void Initialize()
		{
			// A missing object leaves the tilemap null, and the matching Update...Visual or
			// UpdateTileInfo call then returns without drawing.
			hoeTileMap = GameObject.Find("BottomLayer: 0 -Hoe")?.GetComponent<Tilemap>();
			waterTileMap = GameObject.Find("BottomLayer: 0 -Water")?.GetComponent<Tilemap>();
			farmingTileMap = GameObject.Find("BottomLayer: 0 -Farm")?.GetComponent<Tilemap>();
			tilesTileMap = GameObject.Find("BottomLayer: 0 -Tiles")?.GetComponent<Tilemap>();

			if(ScenePortalManager.ActiveSceneName.Equals("WithergateRooftopFarm"))
			{
				farmType = FarmType.Withergate;
			}
			else
			{
				farmType = FarmType.Normal;
			}
		}
		/// <summary>
		/// Has no setter and is not assigned here, so it reads 0.
		/// </summary>
		public int Order { get; }

		public bool IsHoed(Vector2Int position)
		{
			if(!GameManager.Instance.IsFarmableDataTile(position))
			{
				return false;
			}
			return farmingData.TryGetValue(position, out var tile) && tile == FarmingTileInfo.Hoed;
		}

		public bool IsHoedOrWatered(Vector2Int position)
		{
			return farmingData.TryGetValue(position, out var tile) && (tile == FarmingTileInfo.Hoed || tile == FarmingTileInfo.Watered);
		}
		public bool IsFarmOrHoedOrWatered(Vector2Int position)
		{
			return farmingData.TryGetValue(position, out var tile) && (tile == FarmingTileInfo.Farmable || tile == FarmingTileInfo.Hoed || tile == FarmingTileInfo.Watered);
		}
		public bool IsFarmOrHoed(Vector2Int position)
		{
			return farmingData.TryGetValue(position, out var tile) && (tile == FarmingTileInfo.Farmable || tile == FarmingTileInfo.Hoed);
		}

		/// <summary>
		/// True when the cell's state equals any entry in the array; a cell with no entry gives
		/// false.
		/// </summary>
		public bool IsFarmingInfo(Vector2Int position, FarmingTileInfo[] farmingInfoToCheck)
		{
			if(!farmingData.TryGetValue(position, out var info))
			{    
				return false;
			}
			return farmingInfoToCheck.Any(farmingTileInfo => info == farmingTileInfo);
		}


		/// <summary>
		/// Only hoed cells qualify, so a cell that is already watered is not waterable again.
		/// </summary>
		public bool IsWaterable(Vector2Int position)
		{
			return farmingData.TryGetValue(position, out var tile) && tile == FarmingTileInfo.Hoed;
		}
		/// <summary>
		/// Returns true only when the cell was not watered before this call, because the state is
		/// read before it is overwritten.
		/// </summary>
		public bool Water(Vector2Int position, short scene)
		{
			var isWatered = IsWatered(position);
			SetFarmTileFromRPC(position, scene, FarmingTileInfo.Watered);

			onFarm?.Invoke(position, scene, (byte)FarmTileType.Watered);

			if (scene == ScenePortalManager.ActiveSceneIndex)
			{
				// Crops are looked up on a sub-tile grid at six times the cell coordinates, so
				// cell (2, 3) checks (12, 18).
				if(GameManager.Instance.TryGetObjectSubTile<Crop>(new Vector3Int(position.x*6, position.y*6, 0), out Crop crop))
				{
					crop.Water();
				}
			}
			
			return !isWatered;
		}

		/// <summary>
		/// Same as Water above, but also reports the watered crop's id, or 0 when there is no crop
		/// or the scene is not active.
		/// </summary>
		public bool Water(Vector2Int position, short scene, out int cropID)
		{
			var isWatered = IsWatered(position);
			SetFarmTileFromRPC(position, scene, FarmingTileInfo.Watered);

			onFarm?.Invoke(position, scene, (byte)FarmTileType.Watered);

			cropID = 0;

			if (scene == ScenePortalManager.ActiveSceneIndex)
			{
				if (GameManager.Instance.TryGetObjectSubTile<Crop>(new Vector3Int(position.x*6, position.y * 6, 0), out Crop crop))
				{
					crop.Water();
					cropID = crop.id;
				}
			}

			return !isWatered;
		}

		public bool IsWatered(Vector2Int position)
		{
			return farmingData.TryGetValue(position, out var tile) && tile == FarmingTileInfo.Watered;
		}

		public void UpdateWaterVisual(Vector2Int position, bool updateNeighbors)
		{
			if (!waterTileMap)
				return;

			if (farmingData.TryGetValue(position, out var tile) && tile == FarmingTileInfo.Watered)
			{
				// Mask bits: right 1, left 2, up 4, down 8; watered cells to the right and above
				// give 1 + 4 = 5, so wateredTiles needs 16 entries.
				var neighbors = (IsWatered(position + new Vector2Int(1, 0)) ? 1 : 0) + (IsWatered(position + new Vector2Int(-1, 0)) ? 2 : 0) + (IsWatered(position + new Vector2Int(0, 1)) ? 4 : 0) + (IsWatered(position + new Vector2Int(0, -1)) ? 8 : 0);
				waterTileMap.SetTile(new Vector3Int(position.x, position.y, 0), wateredTiles[neighbors]);
			}
			else
			{
				waterTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
			}
			// Clearing the flags lets the transform matrix below take effect on the tile.
			waterTileMap.SetTileFlags(new Vector3Int(position.x, position.y, 0), TileFlags.None);
			var depth = GameManager.Instance.Depth(new Vector2(position.x, position.y * Mathf.Sqrt(2f)));
			// Sets z to depth minus 0.008 and y to that value divided by √2; hoe tiles use the
			// same offset, farm tiles 0.007 plus a stagger, placed tiles 0.004.
			waterTileMap.SetTransformMatrix(new Vector3Int(position.x, position.y, 0), Matrix4x4.TRS(new Vector3(0, ((-0.008f) + depth) / Mathf.Sqrt(2f), ((-0.008f) + depth)), Quaternion.identity, Vector3.one));

			// Neighbors are redrawn with false, so the update reaches one ring of cells and stops.
			if(updateNeighbors)
			{
				UpdateWaterVisual(position + new Vector2Int(1, 0), false);
				UpdateWaterVisual(position + new Vector2Int(-1, 0), false);
				UpdateWaterVisual(position + new Vector2Int(0, 1), false);
				UpdateWaterVisual(position + new Vector2Int(0, -1), false);
			}
			
		}

		public void DestroyFarmingTile(Vector2Int position, short scene)
		{
			SetFarmTileFromRPC(position, scene, FarmingTileInfo.Blank);
			if(scene == ScenePortalManager.ActiveSceneIndex)
			{
				// This crop lookup uses the plain cell coordinates.
				if(GameManager.Instance.TryGetObject<Crop>(new Vector3Int(position.x, position.y, 0), out Crop crop))
				{
					crop.DropSeeds();
				}
			}
			GameSave.Instance.SaveFarmingInfo(position, (byte)scene, FarmingTileInfo.Blank);
			onFarm?.Invoke(position, scene, (byte)FarmTileType.Blank);
		}
		

		/// <summary>
		/// Needs a farmable data tile from GameManager and a cell that is blank or has no entry.
		/// </summary>
		public bool IsFarmable(Vector2Int position)
		{
			if (!GameManager.Instance.IsFarmableDataTile(position))
			{
				return false;
			}
			return !farmingData.TryGetValue(position, out var tile) || tile == FarmingTileInfo.Blank;
		}
		/// <summary>
		/// Always writes and saves for the active scene; there is no scene argument.
		/// </summary>
		public void Farm(Vector2Int position)
		{
			farmingData[position] = FarmingTileInfo.Farmable;
			UpdateHoeVisual(position, true);
			UpdateWaterVisual(position, true);
			UpdateFarmVisual(position, true);
			GameSave.Instance.SaveFarmingInfo(position, (byte)ScenePortalManager.ActiveSceneIndex, FarmingTileInfo.Farmable);
			onFarm?.Invoke(position, ScenePortalManager.ActiveSceneIndex, (byte)FarmTileType.Farmable);
		}

		public void UpdateFarmVisual(Vector2Int position, bool updateNeighbors)
		{
			if (!farmingTileMap)
				return;

			if (farmingData.TryGetValue(position, out var tile))
			{
				if (tile == FarmingTileInfo.Hoed || tile == FarmingTileInfo.Watered || tile == FarmingTileInfo.Farmable)
				{
					// Farmable, hoed and watered neighbors all count, so the three states join
					// into one plot edge.
					var neighbors = (IsFarmOrHoedOrWatered(position + new Vector2Int(1, 0)) ? 1 : 0) + (IsFarmOrHoedOrWatered(position + new Vector2Int(-1, 0)) ? 2 : 0) + (IsFarmOrHoedOrWatered(position + new Vector2Int(0, 1)) ? 4 : 0) + (IsFarmOrHoedOrWatered(position + new Vector2Int(0, -1)) ? 8 : 0);
					farmingTileMap.SetTile(new Vector3Int(position.x, position.y, 0), GetFarmableTile(neighbors));
				}
				else
				{
					farmingTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
				}
			}
			else
			{
				farmingTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
			}

			farmingTileMap.SetTileFlags(new Vector3Int(position.x, position.y, 0), TileFlags.None);
			var depth = GameManager.Instance.Depth(new Vector2(position.x, position.y * Mathf.Sqrt(2f)));
			// Staggers depth by cell so adjacent tiles don't share a depth: (3, 1) gives (3 + 2) %
			// 8 = 5, so 0.00125; a negative sum such as (-3, 0) gives -3 and shifts the other way.
			var offset = ((position.x + position.y*2) % 8) * 0.00025f;
			farmingTileMap.SetTransformMatrix(new Vector3Int(position.x, position.y, 0), Matrix4x4.TRS(new Vector3(0, ((-offset) + depth - 0.007f) / Mathf.Sqrt(2f), ((-offset) + depth)- 0.007f), Quaternion.identity, Vector3.one));

			if (updateNeighbors)
			{
				UpdateFarmVisual(position + new Vector2Int(1, 0), false);
				UpdateFarmVisual(position + new Vector2Int(-1, 0), false);
				UpdateFarmVisual(position + new Vector2Int(0, 1), false);
				UpdateFarmVisual(position + new Vector2Int(0, -1), false);
			}
		}

		/// <summary>
		/// Withergate farms use their own tile set; any other farm type uses farmableTiles.
		/// </summary>
		TileBase GetFarmableTile(int neighbors)
		{
			switch(farmType)
			{
				case FarmType.Normal:
					{
						return farmableTiles[neighbors];
					}
				case FarmType.Withergate:
					{
						return withergatefarmableTiles[neighbors];
					}
			}
			return farmableTiles[neighbors];
		}

		/// <summary>
		/// Only cells already marked farmable, on a farmable data tile, can be hoed.
		/// </summary>
		public bool IsHoeable(Vector2Int position)
		{
			if(!GameManager.Instance.IsFarmableDataTile(position))
			{
				return false;
			}
			return farmingData.TryGetValue(position, out var tile) && tile == FarmingTileInfo.Farmable;
		}
		public void Hoe(Vector2Int position, short scene, bool sendEvent = true)
		{
			// With sendEvent false no Hoed event is raised, but the Water call below still raises
			// its own Watered event.
			SetFarmTileFromRPC(position, scene, FarmingTileInfo.Hoed);
			if(sendEvent)
			{
				onFarm?.Invoke(position, scene, (byte)FarmTileType.Hoed);
			}
			// While it rains, a hoed cell in a scene whose settings exist and whose town type is
			// not Withergate is watered at once.
			if(DayCycle.Instance.WorldRaining && SceneSettingsManager.Instance.sceneDictionary.TryGetValue(scene, out var scene_data) && scene_data.townType != TownType.Withergate)
			{
				Water(position, scene);
			}
			
		}

		/// <summary>
		/// For a scene that isn't active only the save is updated; the dictionary and tilemaps are
		/// left alone.
		/// </summary>
		public void SetFarmTileFromRPC(Vector2Int position, short scene, FarmingTileInfo farmTileType)
		{
			if (scene == ScenePortalManager.ActiveSceneIndex)
			{
				farmingData[position] = farmTileType;
				UpdateFarmVisual(position, true);
				UpdateHoeVisual(position, true);
				UpdateWaterVisual(position, true);
			}
			
			GameSave.Instance.SaveFarmingInfo(position, scene, farmTileType);
		}
		/// <summary>
		/// Passes fromLocal false so onPlaceTile is not raised for a change that arrives through
		/// this path.
		/// </summary>
		public void SetTileFromRPC(Vector2Int position, short scene, TileInfo farmTileType)
		{
			SetTile(position, scene, farmTileType, false);
		}

		public void UpdateHoeVisual(Vector2Int position, bool updateNeighbors)
		{
			if (!hoeTileMap)
				return;

			if (farmingData.TryGetValue(position, out var tile))
			{
				// Watered cells also get a hoe tile and count as hoed neighbors, so the hoe layer
				// stays connected under water.
				if (tile == FarmingTileInfo.Hoed || tile == FarmingTileInfo.Watered)
				{
					var neighbors = (IsHoedOrWatered(position + new Vector2Int(1, 0)) ? 1 : 0) + (IsHoedOrWatered(position + new Vector2Int(-1, 0)) ? 2 : 0) + (IsHoedOrWatered(position + new Vector2Int(0, 1)) ? 4 : 0) + (IsHoedOrWatered(position + new Vector2Int(0, -1)) ? 8 : 0);
					hoeTileMap.SetTile(new Vector3Int(position.x, position.y, 0), hoedTiles[neighbors]);
				}
				else
				{
					hoeTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
				}
			}
			else
			{
				hoeTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
			}

			hoeTileMap.SetTileFlags(new Vector3Int(position.x, position.y, 0), TileFlags.None);
			var depth = GameManager.Instance.Depth(new Vector2(position.x, position.y * Mathf.Sqrt(2f)));
			hoeTileMap.SetTransformMatrix(new Vector3Int(position.x, position.y, 0), Matrix4x4.TRS(new Vector3(0, ((-0.008f) + depth) / Mathf.Sqrt(2f), ((-0.008f) + depth)), Quaternion.identity, Vector3.one));

			
			if (updateNeighbors)
			{
				UpdateHoeVisual(position + new Vector2Int(1, 0), false);
				UpdateHoeVisual(position + new Vector2Int(-1, 0), false);
				UpdateHoeVisual(position + new Vector2Int(0, 1), false);
				UpdateHoeVisual(position + new Vector2Int(0, -1), false);
			}
		}
		public bool IsTileInfo(Vector2Int position, TileInfo tileInfo)
		{
			return tileData.TryGetValue(position, out var tile) && tile == tileInfo;
		}
		public void UpdateTileInfo(Vector2Int position, TileInfo tileInfo, bool updateNeighbors)
		{
			if (!tilesTileMap)
				return;

			// A Blank request or a cell holding a different type clears the tile; only neighbors
			// of the same type count, so different tile types don't join.
			if ((tileInfo != TileInfo.Blank) && tileData.TryGetValue(position, out var tile) && tile == tileInfo)
			{
				var neighbors = (IsTileInfo(position + new Vector2Int(1, 0), tileInfo) ? 1 : 0) + (IsTileInfo(position + new Vector2Int(-1, 0), tileInfo) ? 2 : 0) + (IsTileInfo(position + new Vector2Int(0, 1), tileInfo) ? 4 : 0) + (IsTileInfo(position + new Vector2Int(0, -1), tileInfo) ? 8 : 0);
				tilesTileMap.SetTile(new Vector3Int(position.x, position.y, 0), tiles[(int)tileInfo - 1][NeighborsToTile(neighbors)]);
			}
			else
			{
				tilesTileMap.SetTile(new Vector3Int(position.x, position.y, 0), null);
			}

			tilesTileMap.SetTileFlags(new Vector3Int(position.x, position.y, 0), TileFlags.None);
			var depth = GameManager.Instance.Depth(new Vector2(position.x, position.y * Mathf.Sqrt(2f)));
			tilesTileMap.SetTransformMatrix(new Vector3Int(position.x, position.y, 0), Matrix4x4.TRS(new Vector3(0, ((-0.004f) + depth) / Mathf.Sqrt(2f), ((-0.004f) + depth)), Quaternion.identity, Vector3.one));

			if (updateNeighbors)
			{
				// Each neighbor is redrawn with its own stored type, not the type placed here.
				UpdateTileInfo(position + new Vector2Int(1, 0), GetTileInfo(position + new Vector2Int(1, 0)), false);
				UpdateTileInfo(position + new Vector2Int(-1, 0), GetTileInfo(position + new Vector2Int(-1, 0)), false);
				UpdateTileInfo(position + new Vector2Int(0, 1), GetTileInfo(position + new Vector2Int(0, 1)), false);
				UpdateTileInfo(position + new Vector2Int(0, -1), GetTileInfo(position + new Vector2Int(0, -1)), false);
			}
		}
		/// <summary>
		/// Turns the right/left/up/down mask into an index in the 16-variant set, whose order
		/// differs from the mask; right plus up (5) gives 8, and an isolated tile (0) falls to 15.
		/// </summary>
		int NeighborsToTile(int neighbors)
		{
			switch (neighbors)
			{
				case 1:
					return 12;
				case 2:
					return 14;
				case 3:
					return 13;

				case 4:
					return 11;
				case 5:
					return 8;
				case 6:
					return 10;
				case 7:
					return 9;

				case 8:
					return 3;
				case 9:
					return 0;
				case 10:
					return 2;
				case 11:
					return 1;

				case 12:
					return 7;
				case 13:
					return 4;
				case 14:
					return 6;
				case 15:
					return 5;

				default:
					return 15;
			}
		}
		/// <summary>
		/// The save is made for any scene, and SaveTileInfo gets no scene index.
		/// </summary>
		public void SetTile(Vector2Int position, short scene, TileInfo tileInfo, bool fromLocal = true)
		{
			if (scene == ScenePortalManager.ActiveSceneIndex)
			{
				tileData[position] = tileInfo;
				UpdateTileInfo(position, tileInfo, true);
			}
			GameSave.Instance.SaveTileInfo(position, tileInfo);
			if(fromLocal)
			{
				onPlaceTile?.Invoke(position, scene, (byte)tileInfo);
			}
		}

		public TileInfo GetTileInfo(Vector2Int position)
		{
			// Cells with no entry read as Blank.
			return tileData.TryGetValue(position, out var tile) ? tile : TileInfo.Blank;
		}
	}
}
