// Stand-in for UnityEngine's MeshCollider (engine absent): a 3D collider shaped by the box around its mesh's vertices.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which uses the mesh's shape, this uses a world box around its vertex bounds;
    /// null or empty meshes have none.
    /// </summary>
    public class MeshCollider : Collider
    {
        private Mesh m_SharedMesh;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        internal override bool TryGetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(0f, 0f, 0f);
            max = new Vector3(0f, 0f, 0f);
            if (m_SharedMesh == null)
            {
                return false;
            }
            Vector3[] vertices = m_SharedMesh.vertices;
            if (vertices.Length == 0)
            {
                return false;
            }
            Vector3 localMin = vertices[0];
            Vector3 localMax = vertices[0];
            foreach (Vector3 v in vertices)
            {
                localMin = new Vector3(Math.Min(localMin.x, v.x), Math.Min(localMin.y, v.y), Math.Min(localMin.z, v.z));
                localMax = new Vector3(Math.Max(localMax.x, v.x), Math.Max(localMax.y, v.y), Math.Max(localMax.z, v.z));
            }
            return LocalBoxToWorld(localMin, localMax, out min, out max);
        }
    }
}
