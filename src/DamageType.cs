using UnityEngine;

namespace Wish
{
	/// <summary>
	/// Adding a new type here will also need updated SpellEffect in InterchangeSpellEffect.cs
	/// </summary>
	public enum DamageType
	{
		/// <summary>
		/// Player is 0, so an unset DamageType field reads as Player.
		/// </summary>
		Player, //Making this assumption now (for the animation)
		Enemy,
        Heal,
		PlayerBleed,
        UseMana,
        Normal,
        PlayerNormal,
        PlayerThorn
    }
}
