/*
 * Builds a Mesh from a sprite's own vertices, UVs and triangles, sets it on this object's
 * MeshFilter, and puts the sprite's texture on the renderer's material. When angled is set, each
 * vertex's y is scaled and also pushed into negative z, leaning the shape back. The scale is the
 * square root of 2 over 2 only when the main camera's CustomProjection is enabled, otherwise 1.
 * Each UV is logged to eight decimals as it is copied.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Wish
{
    public class WishRenderer : MonoBehaviour
    {
        public Sprite sprite;
        public bool angled = false;

        MeshFilter meshFilter;

        private void Awake()
        {
        }

        private void OnValidate()
        {
        }

        void GenerateSpriteMesh()
        {
            meshFilter = GetComponent<MeshFilter>();

            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();

            float zScale = Camera.main.gameObject.GetComponent<CustomProjection>().enabled ? Mathf.Sqrt(2f) / 2f : 1;


            for (int i = 0; i < sprite.vertices.Length; i++)
            {
                if (angled)
                {
                    // Example: y 1, localScale.y 2 and zScale 0.7071 give y 0.7071 and z -1.4142.
                    vertices.Add(new Vector3(sprite.vertices[i].x, sprite.vertices[i].y * zScale, -sprite.vertices[i].y * transform.localScale.y * zScale));
                }
                else
                {
                    vertices.Add(sprite.vertices[i]);
                }
            }

            for (int i = 0; i < sprite.uv.Length; i++)
            {
                Debug.Log(sprite.uv[i].ToString("F8"));
                uvs.Add(sprite.uv[i]);
            }
            
            for (int i = 0; i < sprite.triangles.Length; i++)
            {
                triangles.Add(sprite.triangles[i]);
            }

            // Destroying the old shared mesh first keeps repeated calls from leaving earlier
            // meshes behind.
            DestroyImmediate(meshFilter.sharedMesh);
            meshFilter.sharedMesh = new Mesh();
            meshFilter.sharedMesh.vertices = vertices.ToArray();
            meshFilter.sharedMesh.uv = uvs.ToArray();
            meshFilter.sharedMesh.triangles = triangles.ToArray();
            meshFilter.sharedMesh.RecalculateNormals();
            // Reading material on a renderer gives that renderer its own material instance, so the
            // texture change does not reach the shared material.
            GetComponent<MeshRenderer>().material.mainTexture = sprite.texture;
        }
    }
}
