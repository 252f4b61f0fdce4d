// Stand-in for UnityEngine's Mesh (engine absent): vertex, uv, triangle and normal arrays, with normals computed for real.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];
        Vector2[] uvValue = new Vector2[0];
        int[] trianglesValue = new int[0];
        Vector3[] normalsValue = new Vector3[0];

        public Mesh()
        {
        }

        // The arrays go in and come out as copies, as the engine's do.
        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set { verticesValue = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        // Rejected (with an error, keeping the old triangles) when an index points past the vertices
        // or the count is not a multiple of 3, as the engine does.
        public int[] triangles
        {
            get { return (int[])trianglesValue.Clone(); }
            set
            {
                int[] indices = value ?? new int[0];
                if (indices.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in indices)
                {
                    if (index < 0 || index >= verticesValue.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                trianglesValue = (int[])indices.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalsValue.Clone(); }
            set { normalsValue = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        // Each vertex normal is the normalized sum of the face normals of its triangles, each face
        // weighted by its area (cross product of two edges; clockwise faces face the viewer).
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[verticesValue.Length];
            for (int i = 0; i + 2 < trianglesValue.Length; i += 3)
            {
                int ia = trianglesValue[i];
                int ib = trianglesValue[i + 1];
                int ic = trianglesValue[i + 2];
                Vector3 e1 = verticesValue[ib] - verticesValue[ia];
                Vector3 e2 = verticesValue[ic] - verticesValue[ia];
                Vector3 face = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
                sums[ia] += face;
                sums[ib] += face;
                sums[ic] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            normalsValue = sums;
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name;
            copy.verticesValue = (Vector3[])verticesValue.Clone();
            copy.uvValue = (Vector2[])uvValue.Clone();
            copy.trianglesValue = (int[])trianglesValue.Clone();
            copy.normalsValue = (Vector3[])normalsValue.Clone();
            return copy;
        }
    }
}
