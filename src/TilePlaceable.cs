/*
 * Lets the owning player place a floor tile on a farm. Each LateUpdate picks the farmable tile
 * nearest the cursor within reach and moves a detached marker onto it. Use1 then places the
 * configured tile at that spot, drops any replaced tile as a pickup and consumes one tile item.
 * The pos field carries the chosen tile from LateUpdate to Use1, and the marker's active state
 * tells Use1 whether a valid tile exists.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Wish
{
	public class TilePlaceable : UseItem, IAnimationItem
	{
		[Header("Crop Settings")]
		[SerializeField]
		private GameObject _selection;

		[SerializeField]
		private ItemData _tileItem;
		[SerializeField]
		private TileInfo tileInfo;

		protected Vector2Int pos;
		
		private Tween _holdAnimationTween;

		protected virtual void Awake()
		{
			// Detached so the marker stays at world coordinates instead of following the held
			// item; OnDisable therefore has to destroy it explicitly.
			_selection.transform.SetParent(null);
			_selection.transform.localScale = new Vector3(1, 1.4142135f, 1);
			_selection.transform.rotation = Quaternion.identity;
			_selection.SetActive(false);
		}

		protected float range = 2.5f;
		
		protected virtual void LateUpdate()
		{
			if(GameManager.SceneTransitioning || !player.IsOwner)
				return;
			
			if(SceneSettingsManager.Instance.GetCurrentSceneSettings == null ||
			   SceneSettingsManager.Instance.GetCurrentSceneSettings.mapType != MapType.Farm)
			{
				_selection.SetActive(false);
				return;
			}

			Vector2 worldPos = Utilities.MousePositionFloat();
			// The cursor is clamped to a square of half-width range around the player, e.g. player
			// (10, 5) and cursor (14, 5.2) give (12.5, 5.2).
			worldPos.x = Mathf.Clamp(worldPos.x, player.ExactPosition.x-range, player.ExactPosition.x+range);
			worldPos.y = Mathf.Clamp(worldPos.y, player.ExactPosition.y-range, player.ExactPosition.y+range);
			
			var posList = new System.Collections.Generic.List<Vector2Int>();
			for (int i = -1; i <= 1; i++)
			{
				for (int j = -1; j <= 1; j++)
				{
					var position = worldPos + new Vector2(i, j);
					position.x = Mathf.Clamp(position.x, player.ExactPosition.x-range, player.ExactPosition.x+range);
					position.y = Mathf.Clamp(position.y, player.ExactPosition.y-range, player.ExactPosition.y+range);
					
					// pos is reused as scratch here; when no farmable tile turns up it keeps the
					// last sample, which Use1 ignores because the marker is hidden.
					pos = new Vector2Int((int)position.x, (int)position.y);
					if (SingletonBehaviour<GameManager>.Instance.IsFarmableDataTile(pos) &&
						!posList.Contains(pos))
					{
						posList.Add(pos);
					}
				}
			}

			if (posList.Count > 0)
			{
				// Sorted by distance to each tile's center, e.g. cursor (10.3, 4.8) picks tile
				// (10, 4), whose center (10.5, 4.5) is about 0.36 away.
				posList = posList.
					OrderBy(x => Vector2.Distance(worldPos, (Vector2)x + new Vector2(0.5f, 0.5f))).ToList();
				pos = posList[0];
				SetSelectionOnTile(pos);
			}else
				_selection.SetActive(false);
		}
		
		public override void Use1()
		{
			if (SceneSettingsManager.Instance.GetCurrentSceneSettings == null ||
				SceneSettingsManager.Instance.GetCurrentSceneSettings.mapType != MapType.Farm ||
				!_selection.activeSelf)
			{
				return;
			}
			
			if (SingletonBehaviour<GameManager>.Instance.CanPlaceDecoration(pos, PlacementType.Ground) &&
			    SingletonBehaviour<TileManager>.Instance.GetTileInfo(pos) != tileInfo)
			{
				TileInfo prev = SingletonBehaviour<TileManager>.Instance.GetTileInfo(pos);
				if (prev != TileInfo.Blank)
				{
					SingletonBehaviour<TileManager>.Instance.SetTile(pos, ScenePortalManager.ActiveSceneIndex, TileInfo.Blank);
					// The replaced tile drops as item id 17000 plus its enum value minus one, e.g.
					// value 3 gives 17002.
					Pickup.Spawn(pos.x, pos.y * 1.4142135f, 0, 17000+(int)prev-1, 1, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250f, false);
				}
				SingletonBehaviour<TileManager>.Instance.SetTile(pos, ScenePortalManager.ActiveSceneIndex, tileInfo);
				Player.Instance.Inventory.RemoveItem(_tileItem.id, 1);
				
				HoldAnimation();
			}
		}

		public void HoldAnimation()
		{
			// Killing the previous tween keeps an earlier placement's timer from clearing Hold
			// early when tiles are placed quickly.
			_holdAnimationTween?.Kill();
			Hold = SwingAnimation.UseItem;
			_holdAnimationTween = DOVirtual.DelayedCall(0.3f, () => Hold = SwingAnimation.None);
		}

		public SwingAnimation Hold { get; set; }
		protected virtual void OnDisable()
		{
			if(!GameManager.ApplicationQuitting && !GameManager.SceneTransitioning)
				Destroy(_selection);
		}

		protected void SetSelectionOnTile(Vector2Int position)
		{
			_selection.SetActive(true);

			_selection.gameObject.transform.position = new Vector3(position.x + 0.5f,
				(position.y + 0.5f) * 1.4142135f, 0);
			_selection.gameObject.transform.position += new Vector3(0, -0.25f, -0.25f);
			_selection.GetComponent<SpriteRenderer>().size = Vector2.one * 1.25f;
		}
	}
}
