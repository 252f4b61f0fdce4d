// Stand-in for UnityEngine's Physics2D (engine absent): ray and shape-cast queries over the live 2D colliders
// (triggers included, as the engine's default).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, distance, layerMask, Vector2.zero, 0f));
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, distance, layerMask, Vector2.zero, Math.Abs(radius)));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask, Vector2.zero, Math.Abs(radius)).ToArray();
        }

        // The box stays axis-aligned: angle is not applied.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 half = new Vector2(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f);
            return Nearest(Cast(origin, direction, distance, layerMask, half, 0f));
        }

        // Sweeps a point, circle or box along direction; hits come sorted by distance. A shape that starts inside a
        // collider hits it at distance 0, and a zero direction finds only what the shape overlaps where it is.
        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask,
            Vector2 probeHalf, float probeRadius)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = length > 1e-9f ? new Vector2(direction.x / length, direction.y / length) : Vector2.zero;
            float maxDistance = distance < 0f ? 0f : distance;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in PhysicsWorld2D.LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float at;
                Vector2 normal;
                Vector2 point;
                if (collider.WorldShape().Sweep(origin, dir, maxDistance, probeHalf, probeRadius, out at, out normal, out point))
                {
                    hits.Add(new RaycastHit2D(collider, point, normal, at));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static RaycastHit2D Nearest(List<RaycastHit2D> hits)
        {
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }
    }
}
