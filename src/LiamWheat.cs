using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// A sheaf of wheat in Liam's field. Cutting it with a scythe takes the wheat, counts the cut
    /// in the character's "LiamWheatCutCount" and raises onCutLiamWheat, which starts Liam's
    /// cutscene (a warning for the first cut, the guards after that).
    /// </summary>
    public class LiamWheat : MonoBehaviour, IDamageReceiver
    {
        public static UnityAction onCutLiamWheat;

        public Vector3 HitPosition => transform.position;

        /// <summary>
        /// Only a scythe cuts. The count is raised before the event so the cutscene reads the
        /// count that includes this cut.
        /// </summary>
        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            if (damageInfo.hitType != HitType.Scythe)
            {
                return new DamageHit()
                {
                    hit = false,
                    damageTaken = 0
                };
            }

            GameSave save = SingletonBehaviour<GameSave>.Instance;
            save.SetProgressIntCharacter("LiamWheatCutCount", save.GetProgressIntCharacter("LiamWheatCutCount") + 1);

            Pickup.Spawn(transform.position, ItemID.Wheat);
            gameObject.SetActive(false);

            onCutLiamWheat?.Invoke();

            return new DamageHit()
            {
                hit = true,
                damageTaken = 1
            };
        }
    }
}
