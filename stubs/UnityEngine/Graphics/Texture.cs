// Stand-in for UnityEngine's Texture and Texture2D (engine absent): a size in pixels; no pixel data is kept.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        int widthValue;
        int heightValue;

        internal Texture(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture size must not be negative.");
            }
            widthValue = width;
            heightValue = height;
        }

        public int width
        {
            get { return widthValue; }
        }

        public int height
        {
            get { return heightValue; }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }
    }
}
