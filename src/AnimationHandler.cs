/*
 * Plays sprite-frame clips by writing frames to a MeshGenerator found on this object or a child. A
 * looping current clip is chosen by name, and clips pushed onto a stack override it, each playing
 * once before it is popped. Both share one frame index and timer, so setting or pushing a clip
 * restarts from frame 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace Wish {
    public class AnimationHandler : SerializedMonoBehaviour {
        [SerializeField]
        private Dictionary<string, AnimationClip> _animationClips = new Dictionary<string, AnimationClip>();

        private MeshGenerator _meshGenerator;
        private float _timeOnCurrentFrame;
        private AnimationClip _currentClip;
        private int _frameIndex;
        private Stack<string> _clipStack = new Stack<string>();

        private void Awake() {
            _meshGenerator = GetComponent<MeshGenerator>();
            if(!_meshGenerator)
                _meshGenerator = GetComponentInChildren<MeshGenerator>();
        }

        private void Update() {
            // A pushed clip, if any, takes priority over the current one.
            bool pushStack = _clipStack.Count > 0;
            AnimationClip currentClip = pushStack ? _animationClips[_clipStack.Peek()] : _currentClip;

            if(currentClip == null)
                return;

            _meshGenerator.sprite = currentClip.Frames[_frameIndex];
            _timeOnCurrentFrame += Time.deltaTime;
            // At most one frame advances per Update and leftover time carries over, e.g. a 0.25 s
            // step at 10 fps advances one frame and keeps 0.15 s.
            if(_timeOnCurrentFrame >= 1f / currentClip.FrameRate) {
                _timeOnCurrentFrame -= 1f / currentClip.FrameRate;
                _frameIndex = (_frameIndex + 1) % currentClip.Frames.Count;
                // Wrapping back to frame 0 ends a pushed clip, and the clip below then continues
                // from frame 0.
                if(pushStack && _frameIndex == 0)
                    _clipStack.Pop();
            }
        }
    
        public void SetAnimation(string clipName) {
            // Asking for the clip already playing keeps its frame position instead of restarting
            // it.
            if(_currentClip == _animationClips[clipName])
                return;
            _currentClip = _animationClips[clipName];
            _timeOnCurrentFrame = 0;
            _frameIndex = 0;
            _meshGenerator.sprite = _currentClip.Frames[_frameIndex];
        }

        public void SetNoAnimation() {
            _currentClip = null;
            _meshGenerator.sprite = null;
        }

        public void PushAnimation(string clipName) {
            _clipStack.Push(clipName);
            _timeOnCurrentFrame = 0;
            _frameIndex = 0;
            _meshGenerator.sprite = _animationClips[clipName].Frames[_frameIndex];
        }

        public float Duration(string clipName) {
            return _animationClips[clipName].Duration;
        }
    }
}
