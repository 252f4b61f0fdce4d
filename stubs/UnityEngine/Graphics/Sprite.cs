// Stand-in for UnityEngine's Sprite (engine absent): a rectangle of a texture with its pivot and quad geometry, computed for real.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D textureValue;
        Rect rectValue;
        Vector2 pivotValue;
        float pixelsPerUnitValue;
        Vector2[] verticesValue;
        Vector2[] uvValue;
        ushort[] trianglesValue;

        Sprite()
        {
        }

        // pivot is given relative to the rect (0..1), as the engine takes it; Sprite.pivot answers it in pixels.
        // The geometry is the full rect as one quad: vertices top-left, top-right, bottom-right, bottom-left.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
            {
                throw new ArgumentNullException(nameof(texture));
            }
            if (rect.min.x < 0f || rect.min.y < 0f || rect.width < 0f || rect.height < 0f
                || rect.min.x + rect.width > texture.width || rect.min.y + rect.height > texture.height)
            {
                throw new ArgumentException("Could not create sprite: the rect lies outside the texture.");
            }
            if (pixelsPerUnit <= 0f)
            {
                throw new ArgumentException("pixelsPerUnit must be greater than zero.");
            }
            Sprite sprite = new Sprite();
            sprite.textureValue = texture;
            sprite.rectValue = rect;
            sprite.pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnitValue = pixelsPerUnit;
            sprite.SetGeometry(new[]
            {
                new Vector2(0f, rect.height),
                new Vector2(rect.width, rect.height),
                new Vector2(rect.width, 0f),
                new Vector2(0f, 0f)
            }, new ushort[] { 0, 1, 2, 2, 3, 0 });
            return sprite;
        }

        public Texture2D texture
        {
            get { return textureValue; }
        }

        public Rect rect
        {
            get { return rectValue; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
        }

        public float pixelsPerUnit
        {
            get { return pixelsPerUnitValue; }
        }

        // Local-space positions in world units, relative to the pivot.
        public Vector2[] vertices
        {
            get { return (Vector2[])verticesValue.Clone(); }
        }

        // Texture coordinates (0..1 over the whole texture), one per vertex.
        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
        }

        public ushort[] triangles
        {
            get { return (ushort[])trianglesValue.Clone(); }
        }

        // Replaces the geometry. As in the engine, vertices are given in pixels inside the sprite's rect
        // (0..width, 0..height) and must lie in it; triangles index them in threes.
        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            if (vertices == null || triangles == null)
            {
                throw new ArgumentNullException(vertices == null ? nameof(vertices) : nameof(triangles));
            }
            foreach (Vector2 v in vertices)
            {
                if (v.x < 0f || v.y < 0f || v.x > rectValue.width || v.y > rectValue.height)
                {
                    throw new ArgumentException("Invalid vertex array. Some vertices are outside of the Sprite rectangle.");
                }
            }
            if (triangles.Length % 3 != 0)
            {
                throw new ArgumentException("Invalid triangle array: its length must be a multiple of 3.");
            }
            foreach (ushort index in triangles)
            {
                if (index >= vertices.Length)
                {
                    throw new ArgumentException("Invalid triangle array: an index is out of the vertex range.");
                }
            }
            SetGeometry(vertices, triangles);
        }

        void SetGeometry(Vector2[] rectVertices, ushort[] triangles)
        {
            verticesValue = new Vector2[rectVertices.Length];
            uvValue = new Vector2[rectVertices.Length];
            for (int i = 0; i < rectVertices.Length; i++)
            {
                Vector2 p = rectVertices[i];
                verticesValue[i] = new Vector2((p.x - pivotValue.x) / pixelsPerUnitValue, (p.y - pivotValue.y) / pixelsPerUnitValue);
                float u = textureValue.width > 0 ? (rectValue.min.x + p.x) / textureValue.width : 0f;
                float v = textureValue.height > 0 ? (rectValue.min.y + p.y) / textureValue.height : 0f;
                uvValue[i] = new Vector2(u, v);
            }
            trianglesValue = (ushort[])triangles.Clone();
        }
    }
}
