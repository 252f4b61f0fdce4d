using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Every clothing and body style by layer and id (the style asset's name), and the order the
    /// character creator offers them in. Dresses player and menu animation layers from the style
    /// ids a character saves.
    /// </summary>
    public class CharacterClothingStyles : SingletonBehaviour<CharacterClothingStyles>
    {
        /// <summary>
        /// The styles offered for each layer, in menu order. Colour variants are reached through
        /// each style's colours and are not listed here.
        /// </summary>
        [SerializeField] private Dictionary<ClothingLayer, List<ClothingLayerData>> _styles = new Dictionary<ClothingLayer, List<ClothingLayerData>>();

        private Dictionary<ClothingLayer, List<string>> _orderedIDs;
        private Dictionary<ClothingLayer, Dictionary<string, ClothingLayerData>> _clothingStyles;

        /// <summary>
        /// The ids of each layer's listed styles, in menu order; index 0 is a new character's
        /// style.
        /// </summary>
        public Dictionary<ClothingLayer, List<string>> OrderedIDs
        {
            get
            {
                BuildStyles();
                return _orderedIDs;
            }
        }

        /// <summary>
        /// Each layer's styles by id. A style is found under its listed layer and under every
        /// layer it draws on, and its colour variants are found there too.
        /// </summary>
        public Dictionary<ClothingLayer, Dictionary<string, ClothingLayerData>> ClothingStyles
        {
            get
            {
                BuildStyles();
                return _clothingStyles;
            }
        }

        /// <summary>
        /// The style with this id on this layer, or null when there is none.
        /// </summary>
        public ClothingLayerData GetStyle(ClothingLayer layer, string id)
        {
            if (id == null)
            {
                return null;
            }
            if (ClothingStyles.TryGetValue(layer, out Dictionary<string, ClothingLayerData> styles) && styles.TryGetValue(id, out ClothingLayerData style))
            {
                return style;
            }
            return null;
        }

        /// <summary>
        /// The player's own style on a layer, from the style ids its layers were dressed with;
        /// null when it has none there.
        /// </summary>
        public ClothingLayerData GetPlayerStyle(PlayerAnimationLayers playerAnimationLayers, ClothingLayer layer)
        {
            IList<string> styleData = playerAnimationLayers.styleData;
            if (styleData == null || (int)layer >= styleData.Count)
            {
                return null;
            }
            return GetStyle(layer, styleData[(int)layer]);
        }

        /// <summary>
        /// Gives the layers the character's race, gender and style ids, then draws each layer in
        /// its saved style, or clears it when the character has none there.
        /// </summary>
        public void SetCharacterStyles(PlayerAnimationLayers playerAnimationLayers, CharacterData characterData)
        {
            playerAnimationLayers.race = characterData.race;
            playerAnimationLayers.male = characterData.male;

            ClothingLayer[] layers = (ClothingLayer[])Enum.GetValues(typeof(ClothingLayer));
            List<string> styleData = new List<string>();
            foreach (ClothingLayer layer in layers)
            {
                while (styleData.Count <= (int)layer)
                {
                    styleData.Add(null);
                }
                characterData.StyleData.TryGetValue((byte)layer, out string id);
                styleData[(int)layer] = id;
            }
            playerAnimationLayers.styleData = styleData;

            foreach (ClothingLayer layer in layers)
            {
                ClothingLayerData style = GetStyle(layer, styleData[(int)layer]);
                if (style)
                {
                    playerAnimationLayers.SetClothingLayer(style);
                }
                else
                {
                    playerAnimationLayers.SetClothingLayer(layer, null, null, null);
                }
            }
        }

        /// <summary>
        /// Draws each layer of a menu preview in the character's saved style, or clears it when
        /// the character has none there.
        /// </summary>
        public void SetCharacterStyles(PlayerAnimationLayersMainMenu playerAnimationLayers, CharacterData characterData)
        {
            foreach (ClothingLayer layer in Enum.GetValues(typeof(ClothingLayer)))
            {
                characterData.StyleData.TryGetValue((byte)layer, out string id);
                ClothingLayerData style = GetStyle(layer, id);
                if (style)
                {
                    playerAnimationLayers.SetClothingLayer(style);
                }
                else
                {
                    playerAnimationLayers.SetClothingLayer(layer, null);
                }
            }
        }

        /// <summary>
        /// Builds the lookups from the listed styles on first use.
        /// </summary>
        private void BuildStyles()
        {
            if (_clothingStyles != null)
            {
                return;
            }
            _orderedIDs = new Dictionary<ClothingLayer, List<string>>();
            _clothingStyles = new Dictionary<ClothingLayer, Dictionary<string, ClothingLayerData>>();
            foreach (KeyValuePair<ClothingLayer, List<ClothingLayerData>> entry in _styles)
            {
                List<string> ids = GetOrAdd(_orderedIDs, entry.Key);
                foreach (ClothingLayerData style in entry.Value)
                {
                    if (!style)
                    {
                        continue;
                    }
                    ids.Add(style.name);
                    AddStyle(entry.Key, style);
                }
            }
        }

        /// <summary>
        /// Files a style and its colour variants under the layer and under every layer they draw
        /// on.
        /// </summary>
        private void AddStyle(ClothingLayer layer, ClothingLayerData style)
        {
            if (GetOrAdd(_clothingStyles, layer).ContainsKey(style.name))
            {
                return;
            }
            GetOrAdd(_clothingStyles, layer)[style.name] = style;
            foreach (ClothingLayerInfo info in style.ClotherLayerInfo)
            {
                GetOrAdd(_clothingStyles, info.clothingLayer)[style.name] = style;
            }
            if (style.clothingColors == null)
            {
                return;
            }
            foreach (ClothingColorData colorData in style.clothingColors)
            {
                if (colorData.clothingLayerData)
                {
                    AddStyle(layer, colorData.clothingLayerData);
                }
            }
        }

        private static TValue GetOrAdd<TValue>(Dictionary<ClothingLayer, TValue> dictionary, ClothingLayer layer) where TValue : new()
        {
            if (!dictionary.TryGetValue(layer, out TValue value))
            {
                value = new TValue();
                dictionary[layer] = value;
            }
            return value;
        }
    }
}
