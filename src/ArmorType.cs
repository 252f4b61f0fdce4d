/*
 * Names the equipment slots an armor piece can occupy, chest through keepsake.
 */
using UnityEngine;

namespace Wish
{
	[System.Serializable]
	public enum ArmorType
	{
		Chest,
		Pants,
		Gloves,
		Hat,
		Back,
		Ring,
		Amulet,
		Keepsake
	}
}
