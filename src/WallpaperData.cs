/*
 * Item asset that carries the sprite shown as a wallpaper.
 */
using UnityEngine;

namespace Wish
{
	[CreateAssetMenu(fileName = "WallpaperData", menuName = "Items/WallpaperData", order = 7)]
	[System.Serializable]
	public class WallpaperData : ItemData
	{
		public Sprite wallpaper;
	}
}
