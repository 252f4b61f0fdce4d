// Stand-in for UnityEngine's AnimationClip (engine absent): a named clip with its length in seconds; nothing is animated.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        float lengthValue;

        public AnimationClip()
        {
        }

        // Length in seconds. The engine derives it from the clip's curves; here a scene or test sets it.
        public float length
        {
            get { return lengthValue; }
            set { lengthValue = value < 0f ? 0f : value; }
        }
    }
}
