/*
 * A projectile damage source that, on each successful hit, either destroys itself or keeps flying,
 * depending on its ProjectileType. Start shifts the root down by GameManager's Depth and zeroes
 * its z. LateUpdate moves the Graphics child back up by that depth every frame.
 */
namespace Wish
{
	using Sirenix.OdinInspector;
	using UnityEngine;
	using UnityEngine.Serialization;

	public class Projectile : DamageSource
	{
		[SerializeField]
		private ProjectileType _projectileType;

		[ShowIf("_projectileType", ProjectileType.Piercing)]
		[SerializeField]
		private int _numPierces;

		private int _pierceCount;

		private Transform _graphics;

		protected virtual void Start()
        {
			_graphics = transform.Find("Graphics");
			transform.position = new Vector3(transform.position.x, transform.position.y - GameManager.Instance.Depth(transform.position), 0);
		}

		public override void OnSuccesfulHit()
		{
			switch (_projectileType)
			{
				case ProjectileType.SingleHit:
				default:
					Destroy(gameObject);
					break;
				case ProjectileType.Piercing:
					// With _numPierces 2, hits 1 and 2 pass through and hit 3 destroys the
					// projectile.
					_pierceCount++;
					if (_pierceCount > _numPierces)
						Destroy(gameObject);
					break;
				case ProjectileType.InfinitePierce:
					break;
			}
		}

        protected virtual void LateUpdate()
        {
			_graphics.position = new Vector3(transform.position.x, transform.position.y + GameManager.Instance.Depth(_graphics.position), GameManager.Instance.Depth(_graphics.position) - 0.33f);
		}
    }
}
