// Stand-in for UnityEngine's BoxCollider2D (engine absent): an axis-aligned box of a size around its offset.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Shape2D WorldShape()
        {
            Vector2 scale = WorldScale();
            return Shape2D.Box(WorldCenter(offset), new Vector2(m_Size.x * scale.x * 0.5f, m_Size.y * scale.y * 0.5f));
        }
    }
}
