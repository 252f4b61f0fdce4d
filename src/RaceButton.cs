/*
 * A race choice button in character creation. SetRaceInfo stores the race and shows its sprite at
 * native size. A click passes that race to character creation, and SetActive highlights this
 * button's background and writes the race into the shared label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Wish
{
    public class RaceButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image clothingImage;
        [SerializeField] private Image background;
        private Race race;

        public void OnPointerClick(PointerEventData eventData)
        {
            MainMenuController.Instance.characterCreation.SetRace(race);
        }

        public void SetActive()
        {
            MainMenuController.Instance.characterCreation.SetActiveRaceImage(background);
            // Reuses the clothing name label to show the race's enum name.
            MainMenuController.Instance.characterCreation.currentClothingTMP.text = race.ToString();
        }

        public void SetRaceInfo(Race race, Sprite raceSprite)
        {
            this.race = race;
            clothingImage.sprite = raceSprite;
            clothingImage.SetNativeSize();
        }
    }
}
