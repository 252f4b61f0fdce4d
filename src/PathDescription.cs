using System;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// One point of a walk path. AI.SetFullPath and Player.SetFullPath move through the points in
    /// order: teleport jumps to the point instead of walking, sceneToLoadString moves the walker into
    /// that scene, and action runs when the point is reached.
    /// </summary>
    [Serializable]
    public class PathDescription : ICloneable
    {
        public Vector2 location;
        public bool teleport;
        public string sceneToLoadString = "";
        public UnityAction action;

        /// <summary>
        /// A separate copy of the point, so moving the copy leaves the original path unchanged.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
