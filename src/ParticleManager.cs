/*
 * Spawns short-lived particle and animation effects and schedules each one for destruction. The
 * delay comes from the effect's own lifetime, its clip length, or a duration the caller passes in.
 * A single instance is kept in the static Instance field for global access.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace Wish
{
    public class ParticleManager : MonoBehaviour
    {
        public static ParticleManager Instance;
        
        public ParticleSystem testParticle;
        public ParticleSystem expParticle;
        
        /// <summary>
        /// The first instance to wake wins. A later duplicate removes only this component and
        /// leaves its GameObject in place.
        /// </summary>
        void Awake()
        {
            if (!Instance)
                Instance = this;
            else
                Destroy(this);
        }

        /// <summary>
        /// Destroys the spawn 0.025 seconds before the largest start lifetime, so a lifetime of 1.5
        /// gives 1.475 seconds. Spawns are parented under the manager.
        /// </summary>
        public ParticleSystem InstantiateParticle(ParticleSystem particle, Vector3 position)
        {
            ParticleSystem spawnedParticle = Instantiate(particle, position, Quaternion.identity, transform);
            Destroy(spawnedParticle.gameObject, spawnedParticle.main.startLifetime.constantMax - 0.025f);
            return spawnedParticle;
        }
        
        public ParticleSystem InstantiateParticle(ParticleSystem particle, Vector3 position, float destroyTime, Transform parent = null)
        {
            ParticleSystem spawnedParticle = Instantiate(particle, position, Quaternion.identity, parent == null ? transform : parent);
            Destroy(spawnedParticle.gameObject, destroyTime);
            return spawnedParticle;
        }
        
        /// <summary>
        /// Looks for an Animator on the root, then in its children, and times destruction to the
        /// first clip's length. If no Animator is found, the object is never scheduled for removal.
        /// </summary>
        public GameObject InstantiateAnimation(GameObject particle, Vector3 position)
        {
            GameObject spawnedParticle = Instantiate(particle, position, Quaternion.identity);

            var animator = spawnedParticle.GetComponent<Animator>();

            if (animator == null)
            {
                animator = spawnedParticle.GetComponentInChildren<Animator>();
            }

            if (animator != null)
            {
                Destroy(spawnedParticle, animator.runtimeAnimatorController.animationClips[0].length - 0.025f);
            }

            return spawnedParticle;
        }

        /// <summary>
        /// Expects the Animator on the root object, and tilts the spawn -45 degrees around X.
        /// </summary>
        public GameObject InstantiateAnimation(GameObject particle, Vector3 position, Transform parent)
        {
            GameObject spawnedParticle = Instantiate(particle, position, Quaternion.Euler(-45, 0, 0), parent);
            var animator = spawnedParticle.GetComponent<Animator>();
            Destroy(spawnedParticle, animator.runtimeAnimatorController.animationClips[0].length - 0.025f);
            return spawnedParticle;
        }

        /// <summary>
        /// Uses the caller's duration and does no Animator lookup.
        /// </summary>
        public GameObject InstantiateAnimation(GameObject particle, Vector3 position, float duration)
        {
            GameObject spawnedParticle = Instantiate(particle, position, Quaternion.Euler(-45, 0, 0));
            Destroy(spawnedParticle, duration);
            return spawnedParticle;
        }
    }
}
