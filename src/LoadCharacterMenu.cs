/*
 * Fills the character select panel with one SavePanel per save each time the menu is enabled, and
 * empties it when disabled. Each panel shows coins, name, day and time. Selecting it loads the
 * save, then opens character selection in multiplayer or starts play otherwise; deleting it
 * removes the save and rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Wish
{
    public class LoadCharacterMenu : MonoBehaviour
    {
        [HeaderAttribute("UI References")]
        [SerializeField] private Transform _characterSelectPanel = null;

        [HeaderAttribute("Prefabs")]
        [SerializeField] private SavePanel _savePanelPrefab = null;

        void OnEnable()
        {
            //Create Instances
            SetupSavePanels();
        }

        void SetupSavePanels()
        {
            //Destroy the Panels
            foreach (Transform child in _characterSelectPanel)
            {
                // Destroy takes effect at the end of the frame, so the children can be destroyed
                // while iterating them.
                Destroy(child.gameObject);
            }

            //Loop through all the saves and create an instance for it
            for (int i = 0; i < GameSave.Instance.Saves.Count; i++)
            {
                //Get Save Index
                int index = i;

                //Save Data
                GameSaveData save = GameSave.Instance.Saves[index];

                //Create New Save Panel
                SavePanel panel = Instantiate(_savePanelPrefab, _characterSelectPanel);

                //Fill Out the New Save Panel
                panel.coinText.text = save.worldData.coins + " Coins";
                panel.playerNameText.text = save.characterData.characterName;
                // Days keep counting across years: Day 3 of Year 2 shows as 3 + 28 = Day 31.
                panel.dayYearText.text = "Day " + (save.worldData.time.Day + (save.worldData.time.Year - 1) * 28);
                panel.wishCountText.text = "0 Wishes";
                panel.timeOfDayText.text = save.worldData.time.ToShortTimeString();

                //Attach Button
                panel.selectButton.onClick.AddListener(() => {
                    // index is a fresh copy on each loop pass, so each listener refers to its own
                    // save rather than the final value of i.
                    GameSave.Instance.LoadCharacter(index);
                    if (GameManager.Multiplayer)
                    {
                        MainMenuController.Instance.SelectCharacter();
                    }
                    else
                    {
                        MainMenuController.Instance.PlayGame(index);
                    }
                });

                //Attach Delete Button
                panel.deleteButton.onClick.AddListener(() => {
                    // Rebuilding after deletion gives each remaining panel an index that matches
                    // the current save list.
                    GameSave.Instance.DeleteCharacter(index);
                    SetupSavePanels();
                });
            }

        }

        void OnDisable()
        {
            //Destroy the Panels
            foreach (Transform child in _characterSelectPanel)
            {
                // OnEnable rebuilds everything, so nothing is kept between openings.
                Destroy(child.gameObject);
            }
        }
    }
}
