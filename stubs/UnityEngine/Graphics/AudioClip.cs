// Stand-in for UnityEngine's AudioClip (engine absent): a named clip with its length; no sample data is kept.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int samples;
        int channels;
        int frequency;

        AudioClip()
        {
        }

        // As the engine's factory: lengthSamples samples per channel at frequency samples a second.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create needs lengthSamples >= 0, channels > 0 and frequency > 0.");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }

        // Seconds.
        public float length
        {
            get { return (float)samples / frequency; }
        }
    }
}
