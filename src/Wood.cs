/*
 * Turns a decoration into choppable wood with health. Each hit spawns break particles; damage
 * counts and the graphic squashes only when power reaches _requiredPower. At zero or below, Die
 * plays the break sound and, for the local player, removes the object from the tile grid, drops a
 * random number of items and grants exploration XP. Hits that do not kill play the hit sound when
 * one is set.
 */
using UnityEngine;
using Wish;
using DG.Tweening;

namespace Wish
{
    public class Wood : Decoration
    {
        [Header("Rock Settings")]
        [SerializeField]
        protected float _health = 4;

        [SerializeField]
        protected float _requiredPower;

        [SerializeField]
        protected float _experience = 1;

        [SerializeField]
        protected ItemData _itemData;

        [SerializeField]
        protected ParticleSystem _breakParticle;

        [SerializeField]
        protected AudioClip woodHitSound;

        [SerializeField]
        protected AudioClip _woodBreakSound;

        public void Hit(float damage, float power, bool crit, bool hitFromLocalPlayer = true, bool homeIn = false)
        {
            ParticleManager.Instance.InstantiateParticle(_breakParticle, transform.position + new Vector3(0.5f, -0.15f, -1));

            // Equal power is enough; weaker hits still show particles and sound but deal no
            // damage.
            if (power >= _requiredPower)
            {
                // From() starts the graphic at the squashed scale and eases it back to its current
                // scale.
                graphics.DOScale(new Vector3(1.1f, 0.9f, 1), 0.35f).From().SetEase(Ease.OutBounce);
                _health -= damage;
            }

            // Health is checked even when no damage was applied, so wood already at zero dies on
            // any hit.
            if (_health <= 0)
            {
                Die(hitFromLocalPlayer, homeIn);
            }
            else
            {
                if (woodHitSound)
                    AudioManager.Instance.PlayOneShot(woodHitSound, transform.position, 0.25f, 0.1f);
            }
        }

        public void Die(bool hitFromLocalPlayer = true, bool homeIn = false)
        {
            if (_woodBreakSound)
                AudioManager.Instance.PlayOneShot(_woodBreakSound, transform.position, 0.25f, 0.1f);

            // Other hits only play the break sound.
            if (hitFromLocalPlayer)
            {
                SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(
                    Position, 
                    size, 
                    ScenePortalManager.ActiveSceneIndex);

                Vector3 worldPos = new Vector3(transform.position.x + 0.5f, transform.position.y + 0.7071068f, transform.position.z);
                // The bound is rolled again on every check. At skill 0 the roll is 0.01 to 1.25,
                // so one drop is certain and a second needs a roll above 1; skill 30 raises the
                // top to 2.25.
                for (int i = 0; i < UnityEngine.Random.Range(0.01f, 1.25f + Player.Instance.WoodcuttingSkill / 30f); i++)
                {
                    // Each pickup is one of _itemData's id.
                    Pickup.Spawn(worldPos.x, worldPos.y, worldPos.z, _itemData.id, 1, homeIn, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250, false);
                }
                Player.Instance.AddEXP(ProfessionType.Exploration, _experience);
            }
        }
    }
}
