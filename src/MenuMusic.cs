/*
 * Menu music player that stops its source, waits _audioDelay, then plays and fades from a fifth of
 * the authored volume to full over _fadeInDuration. Each frame it scales that fade value by the
 * master and music settings only, without MainMusic's static Volume or multipliers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class MenuMusic : MonoBehaviour
    {
        private AudioSource _mainMusic;

        [SerializeField] 
        private float _audioDelay = 2.5f;
        [SerializeField] 
        private float _fadeInDuration = 5f;

        private float volume;
        private float startingVolume;

        private void Awake()
        {
            transform.SetParent(null);
            _mainMusic = GetComponent<AudioSource>();
            _mainMusic.Stop();
            startingVolume = _mainMusic.volume;
            volume = startingVolume;
            
            DOVirtual.DelayedCall(_audioDelay, delegate
            {
                // Returns early if the source was destroyed before the delay ended.
                if (_mainMusic == null)
                    return;
                
                _mainMusic.Play();
                _mainMusic.enabled = true;
                
                DOVirtual.Float(startingVolume/5f, startingVolume, _fadeInDuration,
                    value => { volume = value; });
            });
        }

        private void Update()
        {
            SetMusicVolume();
        }
        
        private void SetMusicVolume()
        {
           _mainMusic.volume = Settings.MasterAudioLevel * Settings.MusicAudioLevel * volume;
        }
    }
}
