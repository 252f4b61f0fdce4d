/*
 * On each scene load, toggles the rain particle object to match DayCycle.Instance.Raining; it is
 * not updated between loads.
 */
using UnityEngine;

namespace Wish
{
    public class PlayerParticles : MonoBehaviour, IInitializeOnSceneLoad
    {
        public ParticleSystem rainParticles;

        public void Initialize()
        {
            rainParticles.gameObject.SetActive(DayCycle.Instance.Raining);
        }

        public int Order => 110;
    }
}
