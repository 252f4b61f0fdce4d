/*
 * A ScriptableObject asset holding an ordered list of sprite frames and a frames-per-second rate,
 * from which its play time is derived.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace Wish {
    [System.Serializable]
    [CreateAssetMenu(fileName = "Animation Clip", menuName = "Animation Clip", order = 1)]
    public class AnimationClip : ScriptableObject {
        [SerializeField]
        private float _frameRate;
        [SerializeField, Space, PreviewField]
        private List<Sprite> _frames;


        public float FrameRate => _frameRate;
        public List<Sprite> Frames => _frames;

        /// <summary>
        /// Seconds for one pass, e.g. 12 frames at 24 fps give 0.5.
        /// </summary>
        public float Duration => _frames.Count / _frameRate;
    }
}
