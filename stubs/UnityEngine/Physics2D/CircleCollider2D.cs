// Stand-in for UnityEngine's CircleCollider2D (engine absent): a circle of a radius around its offset.
using System;

namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Shape2D WorldShape()
        {
            Vector2 scale = WorldScale();
            return Shape2D.Circle(WorldCenter(offset), m_Radius * Math.Max(scale.x, scale.y));
        }
    }
}
