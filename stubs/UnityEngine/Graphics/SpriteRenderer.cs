// Stand-in for UnityEngine's SpriteRenderer (engine absent): holds sprite, tint, flip and size; drawing is absent.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        static Material defaultSpriteMaterial;

        Sprite spriteValue;
        Color colorValue = Color.white;
        bool flipXValue;
        Vector2 sizeValue;

        public SpriteRenderer()
        {
            // Like the engine, a new sprite renderer draws with the shared default sprite material,
            // whose shader has a white _Color tint.
            if (defaultSpriteMaterial == null)
            {
                defaultSpriteMaterial = new Material(Shader.Find("Sprites/Default"));
                defaultSpriteMaterial.name = "Sprites-Default";
                defaultSpriteMaterial.SetColor("_Color", Color.white);
            }
            sharedMaterial = defaultSpriteMaterial;
        }

        // Setting a sprite also sets size to the sprite's size in world units, as the engine's simple
        // draw mode does; a size set afterwards is kept until the next sprite.
        public Sprite sprite
        {
            get { return spriteValue; }
            set
            {
                spriteValue = value;
                if (value != null)
                {
                    sizeValue = value.rect.size / value.pixelsPerUnit;
                }
            }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public bool flipX
        {
            get { return flipXValue; }
            set { flipXValue = value; }
        }

        public Vector2 size
        {
            get { return sizeValue; }
            set { sizeValue = value; }
        }
    }
}
