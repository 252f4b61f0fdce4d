/*
 * Keeps an ambient AudioSource at its authored volume, scaled every frame by the master and
 * ambient settings so that setting changes apply at once.
 */
using UnityEngine;

namespace Wish
{
    public class AmbientSound : MonoBehaviour
    {
        private AudioSource ambientAudio;
        private float volume;

        private void Awake()
        {
            ambientAudio = GetComponent<AudioSource>();
            volume = ambientAudio.volume;
        }

        private void Update()
        {
            ambientAudio.volume = Settings.MasterAudioLevel * Settings.AmbientSoundAudioLevel * volume;
        }
    }
}
