// Stand-in for UnityEngine's Rigidbody2D (engine absent): a dynamic body whose velocity, forces and drag move its
// Transform each physics step (no gravity: the game is top-down).
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        private Vector2 m_Velocity;
        private float m_Mass = 1f;
        private float m_Drag;
        private Vector2 m_PendingForce;

        public Rigidbody2D()
        {
            PhysicsWorld2D.EnsureHooked();
        }

        public Vector2 position
        {
            get
            {
                Vector3 p = transform.position;
                return new Vector2(p.x, p.y);
            }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Math.Max(value, 0.0001f); }
        }

        // Linear drag: each step the velocity is scaled by 1 / (1 + dt * drag).
        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = Math.Max(value, 0f); }
        }

        // A continuous force: it changes the velocity by force / mass over the next physics step.
        public void AddForce(Vector2 force)
        {
            m_PendingForce = new Vector2(m_PendingForce.x + force.x, m_PendingForce.y + force.y);
        }

        internal bool IsLive()
        {
            return this != null && gameObject != null && gameObject.activeInHierarchy;
        }

        // Applies this step's forces and drag, and answers how far the velocity carries the body.
        internal Vector2 TakeStepDisplacement(float dt)
        {
            m_Velocity = new Vector2(
                m_Velocity.x + m_PendingForce.x / m_Mass * dt,
                m_Velocity.y + m_PendingForce.y / m_Mass * dt);
            m_PendingForce = Vector2.zero;
            if (m_Drag > 0f)
            {
                float damp = 1f / (1f + dt * m_Drag);
                m_Velocity = new Vector2(m_Velocity.x * damp, m_Velocity.y * damp);
            }
            return new Vector2(m_Velocity.x * dt, m_Velocity.y * dt);
        }

        internal void MoveBy(Vector2 delta)
        {
            Transform t = transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
        }

        internal void StopAxis(int axis)
        {
            m_Velocity = axis == 0 ? new Vector2(0f, m_Velocity.y) : new Vector2(m_Velocity.x, 0f);
        }
    }
}
