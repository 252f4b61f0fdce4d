/*
 * Persistent background-music player that survives scene loads, keeps one instance per clip and
 * switches between day music, optional night music and crickets by the in-game hour. Startup waits
 * for the owning player, deduplicates against other instances, then starts the source silent and
 * fades it in after a delay. Each frame the volume is rebuilt from settings, a tween-driven fade
 * value, the static Volume and every multiplier in mainMusicMultipliers, which MusicZone adds to.
 * Hour-change events trigger a fade-out, a clip swap and a fade-in.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class MainMusic : MonoBehaviour, IDisableOnSceneUnload
    {
        /// <summary>
        /// Shared by all instances; each FloatRef is multiplied into the volume every frame, so a
        /// registered 0 silences the music until it is removed.
        /// </summary>
        public static HashSet<FloatRef> mainMusicMultipliers = new HashSet<FloatRef>();
        public static float Volume { get; set; } = 1f;
        public static float Pitch { get; set; } = 1f;
        [SerializeField] 
        private AudioClip nightTimeMusic;
        [SerializeField]
        private AudioClip dayMusic;
        private AudioClip dayTimeMusic;
        private AudioSource _mainMusic;

        [SerializeField] 
        private float _audioDelay = 2.5f;
        [SerializeField] 
        private float _fadeInDuration = 5f;
        
        private float originalPitch;
        private float volume;
        private float startingVolume;
        private bool nightMusicPlaying;
        private bool cricketsPlaying;

        /// <summary>
        /// Identity used for deduplication: the serialized day clip if one is set, otherwise
        /// whatever clip the source holds.
        /// </summary>
        public AudioClip MainMusicClip => dayMusic == null ? _mainMusic.clip : dayMusic;
        public AudioSource MainMusicAudioSource => _mainMusic;

        private void Awake()
        {
            // Unparented because DontDestroyOnLoad, called later, only applies to root objects.
            transform.SetParent(null);
            _mainMusic = GetComponent<AudioSource>();
            startingVolume = _mainMusic.volume;
            volume = startingVolume;
            originalPitch = _mainMusic.pitch;
            _mainMusic.Stop();
        }

        private void Start()
        {
            // If the owning player isn't ready yet, startup waits for its event; StartMainMusic
            // unsubscribes itself so it runs once.
            if (Player.Instance)
                StartMainMusic();
            else
                Player.OnPlayerInitializedAsOwner += StartMainMusic;
        }

        private void StartMainMusic()
        {
            Player.OnPlayerInitializedAsOwner -= StartMainMusic;
            // An existing instance with the same clip wins and this one is destroyed, so the music
            // carries on across a scene load; an instance with a different clip is destroyed, so
            // this scene's music replaces it.
            foreach (MainMusic mainMusic in FindObjectsOfType<MainMusic>())
            {
                if (mainMusic == this)
                    continue;
                
                if (mainMusic.MainMusicClip == MainMusicClip)
                {
                    Destroy(gameObject);
                    return;
                }
                
                Destroy(mainMusic.gameObject);   
            }
            
            DontDestroyOnLoad(gameObject);
            
            if(AudioManager.Instance)
                AudioManager.Instance.MainMusic = this;

            // Captured before the night check can swap the clip, so it holds the scene's day clip.
            dayTimeMusic = _mainMusic.clip;
            
            if (SingletonBehaviour<DayCycle>.Instance)
            {
                CheckNightMusicImmediate(SingletonBehaviour<DayCycle>.Instance.Time.Hour);
            }
            
            // Playing and then disabling keeps the source silent. After _audioDelay it is
            // replayed, enabled and faded up from a fifth of its volume, e.g. an authored volume
            // of 0.5 ramps from 0.1 to 0.5 over 5 s.
            _mainMusic.Play();
            _mainMusic.enabled = false;
            
            DOVirtual.DelayedCall(_audioDelay, delegate
            {
                if (_mainMusic == null)
                    return;
                
                _mainMusic.Play();
                _mainMusic.enabled = true;
                DOVirtual.Float(startingVolume / 5f, startingVolume, _fadeInDuration,
                    value => { volume = value; });
            });

            SetMusicVolume();
        }

        private void Update()
        {
            SetMusicVolume();
        }

        private void SetMusicVolume()
        {
            // Example: master 1, music 0.8, fade value 0.5, Volume 1 and one multiplier of 0.25
            // give 0.1; an empty set multiplies by 1.
            float totalMultiplier = 1f;
            foreach (FloatRef multi in mainMusicMultipliers)
                totalMultiplier *= multi.value;

            _mainMusic.volume = Settings.MasterAudioLevel * Settings.MusicAudioLevel * volume * Volume * totalMultiplier;
            _mainMusic.pitch = Pitch * originalPitch;
        }

        private void OnEnable()
        {
            // Hour events are handled only while enabled; OnDestroy also drops the player event in
            // case startup never ran.
            DayCycle.OnHourChange += CheckNightMusic;
        }

        private void OnDisable()
        {
            DayCycle.OnHourChange -= CheckNightMusic;
        }

        private void OnDestroy()
        {
            Player.OnPlayerInitializedAsOwner -= StartMainMusic;
        }

        /// <summary>
        /// Used at startup and swaps clips at once without fading: crickets from hour 23, night
        /// music from hour 20 if a clip is set. The day clip is restored only when the night-music
        /// flag is set.
        /// </summary>
        private void CheckNightMusicImmediate(int x)
        {
            if (x >= 23 && !cricketsPlaying)
            {
                nightMusicPlaying = false;
                cricketsPlaying = true;
                _mainMusic.clip = SingletonBehaviour<Prefabs>.Instance.crickets;
                _mainMusic.Play();
                return;
            }
            
            if (nightTimeMusic != null && x >= 20 && !nightMusicPlaying)
            {
                nightMusicPlaying = true;
                cricketsPlaying = false;
                _mainMusic.clip = nightTimeMusic;
                _mainMusic.Play();
                return;
            }
            
            if (x < 20 || x == 24)
            {
                if (nightMusicPlaying)
                {
                    nightMusicPlaying = false;
                    cricketsPlaying = false;
                    _mainMusic.clip = dayTimeMusic;
                    _mainMusic.Play();
                }
            }
        }
        
        private void CheckNightMusic(int x, int minute)
        {
            
            // Midnight fades to silence and sets the day clip without playing it. The flags stay
            // set, so at hour 1 the x < 20 branch fades again and then plays the day clip with a
            // fade-in.
            if (x >= 24 || x == 0)
            {
                DOVirtual.Float(startingVolume, 0, _fadeInDuration, value => { volume = value; })
                    .OnComplete(delegate
                    {
                        if (!_mainMusic)
                            return;
                        
                        _mainMusic.clip = dayTimeMusic;
                    });
                return;
            }
            
            // Each transition sets the flags at once so later hour events don't restart it, fades
            // out over _fadeInDuration, then swaps the clip and fades in from a fifth of
            // startingVolume. The callbacks return if the source was destroyed in the meantime.
            if (x >= 23)
            {
                if (!cricketsPlaying)
                {
                    nightMusicPlaying = false;
                    cricketsPlaying = true;
                    DOVirtual.Float(startingVolume, 0, _fadeInDuration, value => { volume = value; })
                        .OnComplete(delegate
                        {
                            if (!_mainMusic)
                                return;
                            
                            _mainMusic.clip = SingletonBehaviour<Prefabs>.Instance.crickets;
                            _mainMusic.Play();
                            DOVirtual.Float(startingVolume / 5f, startingVolume, _fadeInDuration,
                                value => { volume = value; });
                        });
                }
            }
            else if (nightTimeMusic != null && x >= 20)
            {
                if (!nightMusicPlaying || cricketsPlaying)
                {
                    nightMusicPlaying = true;
                    cricketsPlaying = false;
                    DOVirtual.Float(startingVolume, 0, _fadeInDuration, value => { volume = value; })
                        .OnComplete(delegate
                        {
                            if (!_mainMusic)
                                return;
                            
                            _mainMusic.clip = nightTimeMusic;
                            _mainMusic.Play();
                            DOVirtual.Float(startingVolume / 5f, startingVolume, _fadeInDuration,
                                value => { volume = value; });
                        });
                }
            }
            else if (x < 20)
            {
                if (nightMusicPlaying || cricketsPlaying)
                {
                    nightMusicPlaying = false;
                    cricketsPlaying = false;
                    DOVirtual.Float(startingVolume, 0, _fadeInDuration, value => { volume = value; })
                        .OnComplete(delegate
                        {
                            if (!_mainMusic)
                                return;
                            
                            _mainMusic.clip = dayTimeMusic;
                            _mainMusic.Play();
                            DOVirtual.Float(startingVolume / 5f, startingVolume, _fadeInDuration,
                                value => { volume = value; });
                        });
                }
            }
        }

        public void Disable()
        {
        }

        /// <summary>
        /// Order 1 is reported through IDisableOnSceneUnload; Disable is empty, so calling it has
        /// no effect.
        /// </summary>
        public int Order => 1;
    }
}
