/*
 * Each frame, switches every listed platform collider on only while the player's graphics z
 * exceeds this platform's graphics z plus that collider's offset.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using DG.Tweening;

namespace Wish
{
    public class Platform : Entity
    {
        [SerializeField] List<PlatformCollider> colliders;

        private void LateUpdate()
        {
            if (!Player.Instance)
            {
                return;
            }
            foreach (PlatformCollider collider in colliders)
            {
                // With platform z 1.0 and offset 0.05, the collider is enabled only when the
                // player's z is above 1.05.
                collider.collider.enabled = Player.Instance.Graphics.position.z > graphics.position.z + collider.offset;
            }
        }
    }

    [Serializable]
    public class PlatformCollider
    {
        public Collider2D collider;
        public float offset = 0.05f;
    }
}
