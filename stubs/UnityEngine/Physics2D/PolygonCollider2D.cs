// Stand-in for UnityEngine's PolygonCollider2D (engine absent): its points are kept, and it collides as the box
// that bounds them.
using System;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] m_Points = new Vector2[]
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override Shape2D WorldShape()
        {
            if (m_Points.Length == 0)
            {
                // With no points this stub keeps a zero-size box at the offset, which can still
                // overlap other shapes; in Unity such a collider has no shape.
                return Shape2D.Box(WorldCenter(offset), Vector2.zero);
            }
            float minX = float.PositiveInfinity;
            float minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float maxY = float.NegativeInfinity;
            foreach (Vector2 p in m_Points)
            {
                minX = Math.Min(minX, p.x);
                minY = Math.Min(minY, p.y);
                maxX = Math.Max(maxX, p.x);
                maxY = Math.Max(maxY, p.y);
            }
            Vector2 scale = WorldScale();
            Vector2 localCenter = new Vector2(offset.x + (minX + maxX) * 0.5f, offset.y + (minY + maxY) * 0.5f);
            return Shape2D.Box(WorldCenter(localCenter), new Vector2((maxX - minX) * scale.x * 0.5f, (maxY - minY) * scale.y * 0.5f));
        }
    }
}
