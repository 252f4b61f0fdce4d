/*
 * States a farm tile can be in: blank, farmable, hoed or watered.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Wish
{
	public enum FarmingTileInfo
	{
		Blank,
		Farmable,
		Hoed,
		Watered
	}
}
