using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Plays sound effects at the sound effect volume, and records on their own looping source
    /// while the main music is muted.
    /// </summary>
    public class AudioManager : SingletonBehaviour<AudioManager>
    {
        [SerializeField]
        private AudioSource _soundEffects;
        [SerializeField]
        private AudioSource _record;

        private readonly FloatRef _recordMute = new FloatRef { value = 0f };

        /// <summary>
        /// The background music now playing; MainMusic registers itself here.
        /// </summary>
        public MainMusic MainMusic { get; set; }

        private void Awake()
        {
            if (!_soundEffects)
            {
                _soundEffects = gameObject.AddComponent<AudioSource>();
                _soundEffects.playOnAwake = false;
            }
            if (!_record)
            {
                _record = gameObject.AddComponent<AudioSource>();
                _record.playOnAwake = false;
            }
            _record.loop = true;
        }

        private static float EffectsVolume(float volume)
        {
            return volume * Settings.MasterAudioLevel * Settings.SoundEffectsAudioLevel;
        }

        private static float Pitch(float randomPitch, float minPitch, float maxPitch)
        {
            return Random.Range(minPitch, maxPitch) + Random.Range(-randomPitch, randomPitch);
        }

        /// <summary>
        /// Plays a sound that is not placed in the world (UI sounds); randomPitch varies the pitch
        /// by up to that much either way.
        /// </summary>
        public void PlayAudio(AudioClip clip, float volume = 1f, float randomPitch = 0f)
        {
            if (!clip)
            {
                return;
            }
            _soundEffects.pitch = Pitch(randomPitch, 1f, 1f);
            _soundEffects.PlayOneShot(clip, EffectsVolume(volume));
        }

        /// <summary>
        /// Plays a sound at a point in the world from a source made there for as long as the clip
        /// lasts. The pitch is picked between minPitch and maxPitch, then varied by up to
        /// randomPitch either way.
        /// </summary>
        public void PlayOneShot(AudioClip clip, Vector3 position, float volume = 1f, float randomPitch = 0f, float minPitch = 1f, float maxPitch = 1f)
        {
            if (!clip)
            {
                return;
            }
            GameObject sound = new GameObject("OneShot " + clip.name);
            sound.transform.position = position;
            AudioSource source = sound.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.pitch = Pitch(randomPitch, minPitch, maxPitch);
            source.PlayOneShot(clip, EffectsVolume(volume));
            Destroy(sound, clip.length / Mathf.Max(0.01f, Mathf.Abs(source.pitch)));
        }

        /// <summary>
        /// The same as PlayOneShot for callers naming the pitch variance depth_variance.
        /// </summary>
        public void PlayOneShot(AudioClip clip, Vector3 position, float volume, float depth_variance)
        {
            PlayOneShot(clip, position, volume, depth_variance, 1f, 1f);
        }

        /// <summary>
        /// Loops the record in place of the main music, which is muted until StopRecord.
        /// </summary>
        public void PlayRecord(AudioClip music)
        {
            MainMusic.mainMusicMultipliers.Add(_recordMute);
            _record.clip = music;
            _record.volume = Settings.MasterAudioLevel * Settings.MusicAudioLevel;
            _record.Play();
        }

        public void StopRecord()
        {
            _record.Stop();
            MainMusic.mainMusicMultipliers.Remove(_recordMute);
        }
    }
}
