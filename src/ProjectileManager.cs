/*
 * Spawns projectiles that fly from an attacker toward a target, through a singleton that other
 * code calls. SpawnProjectile does the work, and SpawnBanana and SpawnThorn feed it the prefab and
 * speed set in the inspector. The thorn version fires two shots 0.12 seconds apart. Each clone
 * gets its velocity once, at spawn, and is destroyed after four seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Wish
{
	public class ProjectileManager : SingletonBehaviour<ProjectileManager>
	{
		[SerializeField] Projectile bananaPrefab;
		[SerializeField] float bananaSpeed;
		[SerializeField] Projectile thorn;
		[SerializeField] float thornSpeed;
		
		public void SpawnProjectile(Projectile projectile, float speed, Entity attacker, Entity target, float angleOffset = 0)
		{
			// Both positions are raised by the graphic's height (its local z) and have y divided
			// by √2, so the angle is measured in that flattened space; the clone's y scale of √2
			// below is set alongside it.
			Vector2 targetPosition = target.transform.position + new Vector3(0, -target.Graphics.localPosition.z);
			targetPosition.y /= Mathf.Sqrt(2f);
			Vector2 attackerPosition = attacker.transform.position + new Vector3(0, -attacker.Graphics.localPosition.z);
			attackerPosition.y /= Mathf.Sqrt(2f);
			
			float r = Utilities.DirectionFrom(targetPosition, attackerPosition);
			var projectileClone = Instantiate(projectile, attacker.transform.position, Quaternion.identity);
			projectileClone.transform.localScale = new Vector3(1, Mathf.Sqrt(2f), 1);
			// The offset turns only the first child's sprite, not the flight direction, so the
			// thorn's -1 tilts the image while both shots travel on the same line.
			projectileClone.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, r + angleOffset);

			Vector3 trajectoryVector = new Vector2(speed * Mathf.Cos(r * Mathf.Deg2Rad), speed * Mathf.Sin(r * Mathf.Deg2Rad));

			// The clone starts half a unit ahead of the attacker along the flight direction,
			// whatever the speed.
			projectileClone.transform.position += (trajectoryVector.normalized)/2f;
			
			projectileClone.GetComponent<Rigidbody2D>().velocity = trajectoryVector;
			

			// The clone is removed after 4 seconds whether or not it has hit anything.
			Destroy(projectileClone.gameObject, 4f);
		}

		public void SpawnBanana(Entity attacker, Entity target)
		{
			SpawnProjectile(bananaPrefab, bananaSpeed, attacker, target);
		}
		public void SpawnThorn(Entity attacker, Entity target)
		{
			SpawnProjectile(thorn, thornSpeed, attacker, target, -1f);
			// The second thorn is aimed from the attacker's and target's positions 0.12 seconds
			// later, so it can take a different path if either has moved.
			DOVirtual.DelayedCall(0.12f, () => {
				SpawnProjectile(thorn, thornSpeed, attacker, target, 0f);
			});
		}
	}
}
