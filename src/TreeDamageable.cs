/*
 * Lets damage on a tree's cobweb drop silk. ReceiveDamage accepts only player damage from a weapon
 * or scythe, and then calls DropSilk. DropSilk spawns the silk, clears the tree's cobweb flag,
 * saves it and broadcasts it, so the cobweb can be collected once.
 */
using UnityEngine;

namespace Wish
{
    public class TreeDamageable : Entity, IDamageReceiver
    {
        [SerializeField] private Tree tree;
        [SerializeField] private bool isCobweb;
        
        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Every other damage or hit type is reported as no hit.
            if (damageInfo.damageType != DamageType.Player ||
                (damageInfo.hitType != HitType.Weapon && damageInfo.hitType != HitType.Scythe))
            {
                return new DamageHit
                {
                    hit = false,
                    damageTaken = 0
                };
            }

            DropSilk();
            // An accepted hit always reports 1 damage, even when there was no cobweb to drop.
            return new DamageHit
            {
                hit = true,
                damageTaken = 1
            };
        }

        public void DropSilk()
        {
            if (!tree.data.cobweb)
            {
                return;
            }
            Pickup.Spawn(transform.position.x + 0.25f, transform.position.y, transform.position.z, 2005, bounceAnimation: Pickup.BounceAnimation.Fall);
            // Foraging6b gives a second silk, only on a damageable marked as a cobweb.
            if (isCobweb &&
                GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging6b"))
            {
                Debug.Log("Drop silk");
                Pickup.Spawn(transform.position.x + 0.35f, transform.position.y, transform.position.z, 2005, bounceAnimation: Pickup.BounceAnimation.Fall);
            }

            // Clears the flag before saving and broadcasting, so other clients also hide the
            // cobweb and no further silk can drop.
            tree.data.cobweb = false;
            tree.SaveMeta();
            tree.SendNewMeta(tree.meta);
            tree.SetupForageables();
        }

        public Vector3 HitPosition => transform.position + new Vector3(0.25f, 0.125f, -0.125f);
        
    }
}
