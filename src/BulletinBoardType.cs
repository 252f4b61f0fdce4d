/*
 * Identifies which of four location-based bulletin boards is meant.
 */
using UnityEngine;

namespace Wish
{
	public enum BulletinBoardType
	{
		SunHaven,
		Barracks,
		Withergate,
		Nelvari
	}
}
