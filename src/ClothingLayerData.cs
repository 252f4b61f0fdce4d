using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One clothing or body style: the sprites it puts on each layer it covers, who may wear it
    /// and the colours it comes in. Its asset name is the style id that characters save.
    /// </summary>
    [CreateAssetMenu(menuName = "Clothing Layer Data")]
    public class ClothingLayerData : ScriptableObject
    {
        /// <summary>
        /// The layers this style draws on; the first entry is the layer it is chosen for.
        /// </summary>
        public List<ClothingLayerInfo> ClotherLayerInfo = new List<ClothingLayerInfo>();
        public Material material;
        public GameObject extra;

        [Header("Character Creation")]
        public string menuName;
        public Sprite mainMenuOverideSprite;
        public bool availableAtCharacterSelect = true;
        public List<Race> availableRaces = new List<Race>();
        /// <summary>
        /// A body with this set lets every race wear the human hair styles.
        /// </summary>
        public bool canUseHumanHair;
        public bool requiresCompatibleBody;
        public List<ClothingLayerData> compatibleBodies = new List<ClothingLayerData>();
        public List<ClothingColorData> clothingColors = new List<ClothingColorData>();

        /// <summary>
        /// The armor item this style stands for, if it can be worn as armor.
        /// </summary>
        [Header("Armor")]
        public ArmorData armorData;
        public bool isHelmet;
        /// <summary>
        /// How a helmet-type style treats the hair under it.
        /// </summary>
        public HatType HatHair;

        public bool hasColors => clothingColors != null && clothingColors.Count > 0;

        /// <summary>
        /// This style in the given colour, or null when it does not come in that colour.
        /// </summary>
        public ClothingLayerData GetClothingColor(ClothingColor clothingColor)
        {
            if (clothingColors == null)
            {
                return null;
            }
            foreach (ClothingColorData colorData in clothingColors)
            {
                if (colorData.clothingColor == clothingColor)
                {
                    return colorData.clothingLayerData;
                }
            }
            return null;
        }
    }
}
