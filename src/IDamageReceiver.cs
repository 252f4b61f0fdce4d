/*
 * Takes DamageInfo, returns a DamageHit result, and exposes a HitPosition.
 */
using UnityEngine;

namespace Wish
{
	public interface IDamageReceiver
	{
		DamageHit ReceiveDamage(DamageInfo damageInfo);
		Vector3 HitPosition { get; }
	}
}
