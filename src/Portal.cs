/*
 * Serializable portal record holding its type, grid location and facing direction.
 */
using UnityEngine;

namespace Wish
{
    [System.Serializable]
    public struct Portal
    {
        public PortalType portalType;
        public Vector2Int location;
        public Direction facingDirection;
    }
}
