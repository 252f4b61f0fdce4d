// Stand-in for UnityEngine's (3D) Collider (engine absent): a shape whose world-space box the 3D Physics.Raycast tests.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The shape's world-space box; false when the collider has no shape to hit.
        internal abstract bool TryGetWorldBox(out Vector3 min, out Vector3 max);

        // The world box around a local box carried by the Transform (position, rotation and scale).
        internal bool LocalBoxToWorld(Vector3 localMin, Vector3 localMax, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            Transform t = transform;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    (i & 1) == 0 ? localMin.x : localMax.x,
                    (i & 2) == 0 ? localMin.y : localMax.y,
                    (i & 4) == 0 ? localMin.z : localMax.z);
                Vector3 w = t.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return true;
        }

        internal bool IsLive()
        {
            return this != null && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }
}
