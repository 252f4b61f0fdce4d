/*
 * Names the sources of a hit: normal, projectile, scythe, mine or weapon.
 */
namespace Wish
{
	public enum HitType
	{
		Normal,
		Projectile,
		Scythe,
		Mine,
		Weapon
	}
}
