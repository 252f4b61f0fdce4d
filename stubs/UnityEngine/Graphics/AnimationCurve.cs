// Stand-in for UnityEngine's AnimationCurve and Keyframe (engine absent): keyed values, evaluated for real by linear interpolation between keys.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        float timeValue;
        float valueValue;

        public Keyframe(float time, float value)
        {
            timeValue = time;
            valueValue = value;
        }

        public float time
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public float value
        {
            get { return valueValue; }
            set { valueValue = value; }
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keysValue;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Kept sorted by time, as the engine keeps them.
        public Keyframe[] keys
        {
            get { return (Keyframe[])keysValue.Clone(); }
            set { keysValue = value == null ? new Keyframe[0] : value.OrderBy(k => k.time).ToArray(); }
        }

        // Before the first key the first value holds, after the last key the last; between two keys the
        // value moves in a straight line. A curve with no keys is 0.
        public float Evaluate(float time)
        {
            if (keysValue.Length == 0)
            {
                return 0f;
            }
            if (time <= keysValue[0].time)
            {
                return keysValue[0].value;
            }
            Keyframe last = keysValue[keysValue.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            for (int i = 1; i < keysValue.Length; i++)
            {
                Keyframe b = keysValue[i];
                if (time <= b.time)
                {
                    Keyframe a = keysValue[i - 1];
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return last.value;
        }
    }
}
