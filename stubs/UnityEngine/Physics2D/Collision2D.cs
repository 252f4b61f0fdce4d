// Stand-in for UnityEngine's Collision2D (engine absent): the other side of a contact, as handed to
// OnCollisionEnter2D / Stay2D / Exit2D.
using System;

namespace UnityEngine
{
    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        private readonly Rigidbody2D m_Rigidbody;

        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody)
        {
            m_Collider = collider;
            m_Rigidbody = rigidbody;
        }

        // The collider that was hit (the other object's).
        public Collider2D collider
        {
            get { return m_Collider; }
        }

        // The body the hit collider moves with, if any.
        public Rigidbody2D rigidbody
        {
            get { return m_Rigidbody; }
        }

        // The hit collider's body's object, or the collider's own object when it has no body.
        public GameObject gameObject
        {
            get
            {
                if (m_Rigidbody != null)
                {
                    return m_Rigidbody.gameObject;
                }
                return m_Collider != null ? m_Collider.gameObject : null;
            }
        }
    }
}
