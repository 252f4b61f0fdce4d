/*
 * Local music source that plays while enabled and lowers the main music as the player gets close,
 * through a FloatRef it registers in MainMusic.mainMusicMultipliers.
 */
using UnityEngine;

namespace Wish
{
    public class MusicZone : MonoBehaviour
    {
        public float minDistance;
        public float maxDistance;
        private FloatRef mainMusicMultiplier = new FloatRef {value = 1};
        private AudioSource audioSource;
        private float originalVolume;

        private void Update()
        {
            // The value is 0 within minDistance and 1 at maxDistance or farther; e.g. min 2, max 6
            // and the player 4 away give 0.5, which halves the main music.
            float proximity = Mathf.Clamp(
                ((((Vector3) Player.Instance.Graphics.position) - transform.position).magnitude - minDistance) /
                (maxDistance - minDistance), 0, 1f);

            mainMusicMultiplier.value = proximity;
            audioSource.volume = originalVolume * Settings.MasterAudioLevel * Settings.MusicAudioLevel;
        }

        private void OnEnable()
        {
            audioSource = GetComponent<AudioSource>();
            originalVolume = audioSource.volume;
            audioSource.Play();
            MainMusic.mainMusicMultipliers.Add(mainMusicMultiplier);
        }

        private void OnDisable()
        {
            MainMusic.mainMusicMultipliers.Remove(mainMusicMultiplier);
        }
    }
}
