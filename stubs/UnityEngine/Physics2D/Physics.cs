// Stand-in for UnityEngine's (3D) Physics (engine absent): a ray against the live 3D colliders' boxes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Physics, only the Ray form of Raycast exists here; there is no RaycastAll,
    /// SphereCast or overlap query.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        private static bool s_QueriesHitTriggers = true;

        static Physics()
        {
            // A reset (tests) restores the default setting.
            Engine.Resetting += () => s_QueriesHitTriggers = true;
        }

        public static bool queriesHitTriggers
        {
            get { return s_QueriesHitTriggers; }
            set { s_QueriesHitTriggers = value; }
        }

        // The nearest collider the ray enters within maxDistance; a ray starting inside a collider does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            if (d.x == 0f && d.y == 0f && d.z == 0f)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            bool found = false;
            foreach (Collider collider in Engine.Objects<Collider>())
            {
                if (!collider.IsLive() || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                // Triggers depend only on queriesHitTriggers, because this Raycast, unlike
                // Unity's, takes no QueryTriggerInteraction argument.
                if (collider.isTrigger && !s_QueriesHitTriggers)
                {
                    continue;
                }
                Vector3 min;
                Vector3 max;
                // Each collider is tested as its world box, so a hit's normal is always along an
                // axis, unlike Unity, which gives the collider's true surface normal.
                if (!collider.TryGetWorldBox(out min, out max))
                {
                    continue;
                }
                float t;
                Vector3 normal;
                if (RayBox(o, d, min, max, out t, out normal) && t <= maxDistance && t < best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit(collider, ray.GetPoint(t), normal, t);
                }
            }
            return found;
        }

        private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = new Vector3(0f, 0f, 0f);
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < lo || oa > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oa) / da;
                float t2 = (hi - oa) / da;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    enterAxis = axis;
                    enterSign = sign;
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f || enterAxis < 0)
            {
                return false;
            }
            t = tMin;
            normal = enterAxis == 0 ? new Vector3(enterSign, 0f, 0f)
                : enterAxis == 1 ? new Vector3(0f, enterSign, 0f)
                : new Vector3(0f, 0f, enterSign);
            return true;
        }
    }
}
