using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// ExecuteInEditMode makes Start, and with it the mesh change, run in the editor too.
    /// </summary>
    [ExecuteInEditMode]
    public class WishRenderer1 : MonoBehaviour
    {
        public bool angled;

        SpriteRenderer spriteRenderer;

        // The sprite as assigned and this renderer's flattened copy of it, kept across starts so a
        // later start flattens the assigned sprite again rather than the copy.
        [SerializeField, HideInInspector] private Sprite originalSprite;
        [SerializeField, HideInInspector] private Sprite angledSprite;

        private void Start()
        {
            if (angled)
                GenerateSpriteMesh();
        }

        private void OnValidate()
        {
        }

        void GenerateSpriteMesh()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer.sprite != angledSprite)
                originalSprite = spriteRenderer.sprite;
            Sprite currentSprite = angledSprite = spriteRenderer.sprite = Instantiate(originalSprite);

            List<Vector2> vertices = new List<Vector2>();

            // Flattens y by √2/2. Example: a vertex at y = 1 moves to 0.7071.
            float zScale = Mathf.Sqrt(2f) / 2f;

            for (int i = 0; i < currentSprite.vertices.Length; i++)
            {
                if (angled)
                {
                    vertices.Add(new Vector2(currentSprite.vertices[i].x * currentSprite.pixelsPerUnit + currentSprite.pivot.x, currentSprite.vertices[i].y * zScale * currentSprite.pixelsPerUnit + currentSprite.pivot.y));
                }
            }
            // OverrideGeometry edits the Sprite object, so only this renderer's copy changes and
            // the shared sprite keeps its shape.
            currentSprite.OverrideGeometry(vertices.ToArray(), currentSprite.triangles);
        }
    }
}
