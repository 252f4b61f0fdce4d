/*
 * A clickable swatch that holds one clothing layer and color and, on click, hands that pair to the
 * main menu's character creation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Wish
{
    public class ClothingColorButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] Image clothingImage = null;

        ClothingLayer layer;
        ClothingColor color;

        public void OnPointerClick(PointerEventData eventData)
        {
            MainMenuController.Instance.characterCreation.SetClothingColor(layer, color);   
        }

        public void SetClothingColor(ClothingLayer layer, ClothingColor color)
        {
            this.layer = layer;
            this.color = color;

            // The tint comes from character creation's color table, keyed by the stored color.
            clothingImage.color = MainMenuController.Instance.characterCreation.ClothingColors[color];
        }
    }
}
