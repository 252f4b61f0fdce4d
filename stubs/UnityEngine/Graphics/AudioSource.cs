// Stand-in for UnityEngine's AudioSource (engine absent): records what plays and for how long, on the unscaled clock; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float volumeValue = 1f;
        float pitchValue = 1f;
        bool loopValue;
        bool playOnAwakeValue = true;
        bool playing;
        float playStartedAt;
        List<float> oneShotEnds = new List<float>();

        public AudioClip clip
        {
            get { return clipValue; }
            set { clipValue = value; }
        }

        // 0..1, as the engine clamps it.
        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp(value, 0f, 1f); }
        }

        // -3..3, as the engine clamps it; it scales how fast the clip runs out.
        public float pitch
        {
            get { return pitchValue; }
            set { pitchValue = Mathf.Clamp(value, -3f, 3f); }
        }

        public bool loop
        {
            get { return loopValue; }
            set { loopValue = value; }
        }

        // When set (the engine's default), the clip starts each time the source becomes enabled and active.
        public bool playOnAwake
        {
            get { return playOnAwakeValue; }
            set { playOnAwakeValue = value; }
        }

        // Playing while enabled and active, from Play until Stop or until the clip has run out
        // (length / |pitch| seconds, never for a looping clip), or while a one-shot still runs.
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                float now = Time.unscaledTime;
                if (playing && clipValue != null)
                {
                    float speed = Mathf.Abs(pitchValue);
                    if (loopValue || speed == 0f || (now - playStartedAt) * speed < clipValue.length)
                    {
                        return true;
                    }
                }
                foreach (float end in oneShotEnds)
                {
                    if (now < end)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Starts the clip from its beginning. As in the engine, a disabled or inactive source does not play.
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            playStartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            oneShotEnds.Clear();
        }

        // Plays the clip once over whatever plays already; the source's clip is not changed.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            float now = Time.unscaledTime;
            oneShotEnds.RemoveAll(end => end <= now);
            float speed = Mathf.Abs(pitchValue);
            oneShotEnds.Add(speed == 0f ? float.PositiveInfinity : now + clip.length / speed);
        }

        // Called by the engine loop when the source becomes enabled and active.
        void OnEnable()
        {
            if (playOnAwakeValue && clipValue != null)
            {
                Play();
            }
        }

        // Disabling a source stops what it plays.
        void OnDisable()
        {
            Stop();
        }
    }
}
