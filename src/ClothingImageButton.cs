/*
 * A clickable clothing thumbnail for character creation. SetClothingImage stores a layer's data
 * and the layer, and picks the sprite to show. A click pushes that data and its colors into the
 * shared character creation object, and SetActive highlights this button's background and shows
 * the item's menu name. Clicks and SetActive read the stored fields, so SetClothingImage must run
 * first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Wish
{
    public class ClothingImageButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image clothingImage;
        [SerializeField] private Image background;
        public ClothingLayerData clothingLayerData;
        private ClothingLayer layer;

        public void OnPointerClick(PointerEventData eventData)
        {
            // The data is applied first and then its colors, both keyed by the layer stored in
            // SetClothingImage.
            MainMenuController.Instance.characterCreation.SetClothingLayerData(clothingLayerData, layer, true);
            MainMenuController.Instance.characterCreation.SetClothingColors(clothingLayerData, layer);
        }

        public void SetActive()
        {
            MainMenuController.Instance.characterCreation.SetActiveClothingImage(layer, background);
            MainMenuController.Instance.characterCreation.currentClothingTMP.text = clothingLayerData.menuName;
        }

        public void SetClothingImage(ClothingLayerData clothingLayerData, ClothingLayer layer)
        {
            this.clothingLayerData = clothingLayerData;
            this.layer = layer;

            // The image shows only when there is at least one layer info entry and its first entry
            // holds at least one sprite; an empty list or an empty sprite array hides the image
            // instead.
            if (clothingLayerData.ClotherLayerInfo != null && clothingLayerData.ClotherLayerInfo.Count > 0 && clothingLayerData.ClotherLayerInfo[0].sprites != null && clothingLayerData.ClotherLayerInfo[0].sprites.Length > 0)
            {
                // The override sprite takes precedence over the first sprite of the first entry,
                // but it is used only when that fallback sprite also exists.
                if (clothingLayerData.mainMenuOverideSprite != null)
                {
                    clothingImage.sprite = clothingLayerData.mainMenuOverideSprite;
                }
                else
                {
                    clothingImage.sprite = clothingLayerData.ClotherLayerInfo[0].sprites[0];
                }
                clothingImage.enabled = true;
                clothingImage.SetNativeSize();
            }
            else
            {
                clothingImage.sprite = null;
                clothingImage.enabled = false;
            }
        }
    }
}
