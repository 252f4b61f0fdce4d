// Stand-in for UnityEngine's RuntimeAnimatorController (engine absent): the asset an Animator runs, holding its animation clips.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] clips;

        // The engine builds controllers from asset files; here a scene or test makes one from its clips.
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            this.clips = clips == null ? new AnimationClip[0] : (AnimationClip[])clips.Clone();
        }

        public AnimationClip[] animationClips
        {
            get { return (AnimationClip[])clips.Clone(); }
        }
    }
}
