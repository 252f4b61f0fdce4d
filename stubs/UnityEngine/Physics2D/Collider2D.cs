// Stand-in for UnityEngine's Collider2D (engine absent): a 2D shape placed by its Transform, used by the
// physics step and the Physics2D queries.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private bool m_IsTrigger;
        private Vector2 m_Offset;

        protected Collider2D()
        {
            PhysicsWorld2D.EnsureHooked();
            MouseOver.EnsureHooked();
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        // The Rigidbody2D this collider moves with: one on its own object or the nearest ancestor.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The collider's shape in world space: the offset follows the Transform (rotation included), the shape
        // itself stays axis-aligned.
        internal abstract Shape2D WorldShape();

        internal Vector2 WorldCenter(Vector2 localCenter)
        {
            Transform t = transform;
            if (localCenter.x == 0f && localCenter.y == 0f)
            {
                Vector3 position = t.position;
                return new Vector2(position.x, position.y);
            }
            Vector3 world = t.TransformPoint(new Vector3(localCenter.x, localCenter.y, 0f));
            return new Vector2(world.x, world.y);
        }

        internal Vector2 WorldScale()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector2(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        // Enabled, on an active object and not destroyed: takes part in the physics step and in queries.
        internal bool IsLive()
        {
            return this != null && enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }
}
