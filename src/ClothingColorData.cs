using System;

namespace Wish
{
    /// <summary>
    /// One colour a clothing style comes in, and the style asset drawn in that colour.
    /// </summary>
    [Serializable]
    public class ClothingColorData
    {
        public ClothingColor clothingColor;
        public ClothingLayerData clothingLayerData;
    }
}
