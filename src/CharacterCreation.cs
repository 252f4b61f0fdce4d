/*
 * Drives a character-creation screen. It builds a CharacterData, lets the player pick a race, a
 * sex, a name, and a style and colour for each ClothingLayer, and finally passes the result to
 * GameSave. Each choice is written to CurrentCharacter.StyleData by style name and mirrored into
 * _layers for the live preview, with currentClothingDictionary and currentClothingColorDictionary
 * tracking it. IncompatibleLayer applies the race and required-body rules that decide which styles
 * can be shown or kept, and changing the race or the body re-fits the other layers through
 * FindCompatibleClothing. Most methods read CurrentCharacter, so OnEnable must find a save, or
 * GenerateNewCharacter must run, before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Wish
{
    public class CharacterCreation : SerializedMonoBehaviour
    {
        /// <summary>
        /// The character being edited. It is null until OnEnable finds a current save or
        /// GenerateNewCharacter runs, and nearly every method below dereferences it.
        /// </summary>
        public CharacterData CurrentCharacter { get; private set; }
        
        public TMP_InputField nameInputField;
        
        /// <summary>
        /// Preview rig that mirrors the race, the sex and each clothing layer as they are chosen.
        /// </summary>
        [SerializeField] private PlayerAnimationLayers _layers;
        [SerializeField] private RaceButton raceButtonPrefab = default;
        [SerializeField] private ClothingImageButton clothingImageButtonPrefab = default;
        [SerializeField] private ClothingColorButton clothingColorButtonPrefab = default;
        [SerializeField] private Transform clothingImagesParent = default;
        [SerializeField] private Transform clothingColorsParent = default;
        [SerializeField] private GameObject colorsText;
        [SerializeField] private TextMeshProUGUI currentLayerText;
        [SerializeField] public TextMeshProUGUI currentClothingTMP;
        /// <summary>
        /// SetRace toggles entries 7, 8 and 9 by race, so this list must hold at least ten buttons.
        /// </summary>
        [SerializeField] private List<UnityEngine.UI.Button> layerButtons;
        
        [SerializeField] private Sprite activeClothingLayerImageSprite = default;
        [SerializeField] private Sprite unactiveClothingLayerImageSprite = default;

        [SerializeField] private Image maleImage;
        [SerializeField] private Image femaleImage;
        
        public Dictionary<ClothingColor, Color> ClothingColors = new Dictionary<ClothingColor, Color>();
        /// <summary>
        /// Each entry becomes one button in the race grid that SetRaceImages builds.
        /// </summary>
        public Dictionary<Race, Sprite> RaceSprites = new Dictionary<Race, Sprite>();
        /// <summary>
        /// Fallback style per layer, which AddNewCharacter equips in place of clothing that carries
        /// armour. Every layer that can carry armorData needs an entry here, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<ClothingLayer, ClothingLayerData> defaultLayers = new Dictionary<ClothingLayer, ClothingLayerData>();
        
        /// <summary>
        /// Highlighted button image per layer. It is reset to the inactive sprite when another
        /// button is picked.
        /// </summary>
        private Dictionary<ClothingLayer, Image> currentClothingImageButtons = new Dictionary<ClothingLayer, Image>();
        /// <summary>
        /// Maps each style data shown in a grid, keyed by the colour variant actually displayed, to
        /// its button so that equipping a style can highlight it.
        /// </summary>
        private Dictionary<ClothingLayerData, ClothingImageButton> clothingImageDictionary = new Dictionary<ClothingLayerData, ClothingImageButton>();
        /// <summary>
        /// Race buttons from the latest SetRaceImages call, used to highlight the current race.
        /// </summary>
        private Dictionary<Race, RaceButton> raceButtonDictionary = new Dictionary<Race, RaceButton>();
        /// <summary>
        /// Buttons of the most recent grid built for each layer; SetClothingColor recolours these.
        /// </summary>
        private Dictionary<ClothingLayer, List<ClothingImageButton>> clothingImageButtonDictionary = new Dictionary<ClothingLayer, List<ClothingImageButton>>();
        /// <summary>
        /// Style data currently chosen for each layer. Its Body entry drives the compatibility
        /// checks, and AddNewCharacter reads it for the armour handling.
        /// </summary>
        private Dictionary<ClothingLayer, ClothingLayerData> currentClothingDictionary = new Dictionary<ClothingLayer, ClothingLayerData>();
        /// <summary>
        /// Last colour picked for each layer. A layer has no entry until SetClothingColor runs for
        /// it, and until then grids and fits show the uncoloured style.
        /// </summary>
        private Dictionary<ClothingLayer, ClothingColor> currentClothingColorDictionary = new Dictionary<ClothingLayer, ClothingColor>();
        private Image currentRaceImageButton;

        /// <summary>
        /// Reuses the character from the current save if there is one; otherwise CurrentCharacter
        /// keeps whatever it held. While the name field has focus, a "Name" pause object is
        /// registered with the main menu player controller, and it is removed on deselect.
        /// </summary>
        private void OnEnable()
        {
            if (GameSave.Instance.CurrentSave != null)
                CurrentCharacter = GameSave.Instance.CurrentSave.characterData;
            
            nameInputField.characterLimit = 18;
            nameInputField.onSelect.AddListener(delegate(string x)
            {
                MainMenuController.Instance.mainMenuPlayerController.AddPauseObject("Name");
            });
            nameInputField.onDeselect.AddListener(delegate(string x)
            {
                MainMenuController.Instance.mainMenuPlayerController.RemovePauseObject("Name");
            });
        }

        /// <summary>
        /// Builds a default character and pushes it through every view. Each layer starts on the
        /// first ID in OrderedIDs, professions start at zero experience, and the name falls back to
        /// "Player" when the field is empty.
        /// </summary>
        public void GenerateNewCharacter()
        {
            CurrentCharacter = new CharacterData
            {
                characterName = "Player",
                male = true,
                position = new SerializedVector2(10, 10),
                sceneID = 1,
                foodStats = new Dictionary<int, int>(),
                progress = new Dictionary<int, byte[]>(),
                race = (byte) Race.Human,
            };

            foreach (ClothingLayer layer in Enum.GetValues(typeof(ClothingLayer)))
                CurrentCharacter.StyleData[(byte)layer] = null;
            CurrentCharacter.characterName = nameInputField.text != string.Empty ? nameInputField.text : "Player";
            foreach (ProfessionType type in Enum.GetValues(typeof(ProfessionType)))
                CurrentCharacter.Professions.Add(type, new Profession() {experience = 0f});
            
            // Only styles that resolve to data are cached in currentClothingDictionary; a layer
            // whose GetStyle returns nothing stays uncached.
            foreach (ClothingLayer layer in Enum.GetValues(typeof(ClothingLayer)))
            {
                CurrentCharacter.styleData[(byte) layer] =
                    CharacterClothingStyles.Instance.OrderedIDs[layer][0];
                ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.GetStyle(layer, CurrentCharacter.styleData[(byte) layer]);
                if (clothingLayerData)
                    currentClothingDictionary[layer] = clothingLayerData;
            }

            // Applies the whole style set to the preview before the race and sex steps adjust it.
            CharacterClothingStyles.Instance.SetCharacterStyles(_layers, CurrentCharacter);
            
            SetRaceImages();
            // SetRace runs the compatibility pass, and SetMale then calls SetRace again with the
            // same race, so the fit is computed twice.
            SetRace(Race.Human);
            SetMale();
            
            // Hands the finished character to the main menu player for display.
            MainMenuController.Instance.mainMenuPlayerController.InitializeAsMainMenuPlayer(CurrentCharacter);
        }

        /// <summary>
        /// Reuses the shared grid container for race buttons. It destroys the old children, creates
        /// one RaceButton per RaceSprites entry, clears and hides the colour row, gives the header
        /// a fixed label and highlights the button for the current race.
        /// </summary>
        public void SetRaceImages()
        {
            // Unity defers Destroy until the end of the frame, so old and new children share this
            // parent briefly.
            foreach (Transform child in clothingImagesParent)
                Destroy(child.gameObject);
            
            foreach (KeyValuePair<Race, Sprite> kvp in RaceSprites)
            {
                RaceButton raceButton = Instantiate(raceButtonPrefab, clothingImagesParent);
                // Overwriting the entry keeps the dictionary pointing at the newest button for
                // each race.
                raceButtonDictionary[kvp.Key] = raceButton;
                raceButton.SetRaceInfo(kvp.Key, kvp.Value);
            }

            foreach (Transform child in clothingColorsParent)
                Destroy(child.gameObject);
            
            colorsText.SetActive(false);
            
            currentLayerText.text = "种族";
            
            if (raceButtonDictionary.TryGetValue((Race) CurrentCharacter.race, out RaceButton currentButton))
                currentButton.SetActive();
        }

        /// <summary>
        /// Rebuilds the grid for one layer with every style that is offered at character select and
        /// passes IncompatibleLayer. It then re-equips the current style, or the layer's first
        /// ordered ID when none is cached, so that its button is highlighted and its colour row
        /// shown. Finally it sets the header text.
        /// </summary>
        public void SetClothingImages(ClothingLayer layer)
        {
            foreach (Transform child in clothingImagesParent)
                Destroy(child.gameObject);
            
            // A fresh list on each call means SetClothingColor recolours only the buttons of the
            // latest grid for this layer.
            clothingImageButtonDictionary[layer] = new List<ClothingImageButton>();
            foreach (string id in CharacterClothingStyles.Instance.OrderedIDs[layer])
            {
                ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][id];
                if (clothingLayerData.availableAtCharacterSelect && !IncompatibleLayer(clothingLayerData))
                {
                    // If a colour was already picked for this layer, each preview shows the
                    // matching variant, and a null result from GetClothingColor keeps the base
                    // style. For example, after a colour is chosen for Pants, the Pants grid lists
                    // each pants style in that colour where such a variant exists.
                    if (currentClothingDictionary.TryGetValue(layer, out ClothingLayerData currentLayerData) &&
                        currentClothingColorDictionary.TryGetValue(layer, out ClothingColor currentClothingColor))
                    {
                        ClothingLayerData newLayerData = clothingLayerData.GetClothingColor(currentClothingColor);
                        if (newLayerData != null)
                            clothingLayerData = newLayerData;
                    }
                    
                    ClothingImageButton button = Instantiate(clothingImageButtonPrefab, clothingImagesParent);
                    button.SetClothingImage(clothingLayerData, layer);
                    // Keyed by the variant actually displayed, so SetClothingLayerData called with
                    // that same data finds and highlights the button.
                    clothingImageDictionary[clothingLayerData] = button;
                    clothingImageButtonDictionary[layer].Add(button);
                }
            }

            // Because the default flag is true, equipping here also highlights the matching button
            // and rebuilds the colour row; for Body it also runs FindBestClothingFit.
            if (currentClothingDictionary.ContainsKey(layer))
                SetClothingLayerData(currentClothingDictionary[layer], layer);
            else
                SetClothingLayerData(CharacterClothingStyles.Instance.ClothingStyles[layer][CharacterClothingStyles.Instance.OrderedIDs[layer][0]], layer);

            // The header depends on the race, read from _layers.race, which SetRace keeps equal to
            // CurrentCharacter.race. Hat has its own labels for Angel and Demon, and Back has one
            // shared label for Angel, Demon and Elf; every other case shows the enum name.
            Race race = (Race) _layers.race;
            switch (layer)
            {
                case ClothingLayer.Hat:
                    if (race == Race.Angel)
                        currentLayerText.text = "光环";
                    else if (race == Race.Demon)
                        currentLayerText.text = "角";
                    else
                        currentLayerText.text = layer.ToString();
                    break;
                case ClothingLayer.Back:
                    if (race == Race.Angel || race == Race.Demon || race == Race.Elf)
                        currentLayerText.text = "翅膀";
                    else
                        currentLayerText.text = layer.ToString();
                    break;
                default:
                    currentLayerText.text = layer.ToString();
                    break;
            }
        }
        
        /// <summary>
        /// Overload for UI events that pass the layer as text. Parsing ignores case, and Enum.Parse
        /// throws ArgumentException for a name that is not a ClothingLayer.
        /// </summary>
        public void SetClothingImages(string layer)
        {
            SetClothingImages((ClothingLayer) Enum.Parse(typeof(ClothingLayer), layer, true));
        }

        /// <summary>
        /// Rebuilds the colour row for a style, with one button per ClothingColorData sorted by the
        /// clothingColor enum value. The label is shown only when there is at least one colour.
        /// </summary>
        public void SetClothingColors(ClothingLayerData clothingLayerData, ClothingLayer layer)
        {
            foreach (Transform child in clothingColorsParent)
                Destroy(child.gameObject);

            if (clothingLayerData.clothingColors != null && clothingLayerData.clothingColors.Count > 0)
            {
                colorsText.SetActive(true);

                foreach (ClothingColorData data in clothingLayerData.clothingColors.OrderBy(data => data.clothingColor))
                {
                    ClothingColorButton colorButton = Instantiate(clothingColorButtonPrefab, clothingColorsParent);
                    colorButton.SetClothingColor(layer, data.clothingColor);
                }
            }
            else
                colorsText.SetActive(false);
        }

        /// <summary>
        /// Updates only the name; an empty field stores "Bob".
        /// </summary>
        public void SetCharacterName()
        {
            CurrentCharacter.characterName = nameInputField.text != string.Empty ? nameInputField.text : "Bob";
        }

        /// <summary>
        /// String entry points for UI buttons. A step of +1 or -1 moves through the layer's ordered
        /// styles and skips incompatible ones. Body never moves this way, because cycleBody stays
        /// false.
        /// </summary>
        public void CycleLayerForward(string layer)
        {
            CycleLayer(1, (ClothingLayer) Enum.Parse(typeof(ClothingLayer), layer, true));
        }
        
        public void CycleLayerBackward(string layer)
        {
            CycleLayer(-1, (ClothingLayer) Enum.Parse(typeof(ClothingLayer), layer, true));
        }

        /// <summary>
        /// Both sex toggles swap the two button sprites and store the flag on the character and on
        /// the preview. They then rerun SetRace with the unchanged race, so the fit and the
        /// race-dependent buttons are recomputed.
        /// </summary>
        public void SetMale()
        {
            maleImage.sprite = activeClothingLayerImageSprite;
            femaleImage.sprite = unactiveClothingLayerImageSprite;
            CurrentCharacter.male = true;
            _layers.male = true;
            SetRace((Race)CurrentCharacter.race);
        }
        
        public void SetFemale()
        {
            maleImage.sprite = unactiveClothingLayerImageSprite;
            femaleImage.sprite = activeClothingLayerImageSprite;
            CurrentCharacter.male = false;
            _layers.male = false;
            SetRace((Race)CurrentCharacter.race);
        }
        
        /// <summary>
        /// Case-insensitive parse for UI events; an unknown name throws ArgumentException.
        /// </summary>
        public void SetRace(string race)
        {
            SetRace((Race) Enum.Parse(typeof(Race), race, true));
        }
        
        /// <summary>
        /// Stores the race, then fixes the body first, with cycleBody set to true so that Body
        /// itself can advance to a fitting style. It then fits every other layer against that body,
        /// enables the race-specific layer buttons and rebuilds the race grid.
        /// </summary>
        public void SetRace(Race race)
        {
            CurrentCharacter.race = (byte) race;
            _layers.race = (byte) race;
            FindCompatibleClothing(ClothingLayer.Body, true);
            FindBestClothingFit();
            
            // Buttons 7 to 9 by race: Elf gets 8, Amari gets 9, Angel gets 7 and 8, Demon gets all
            // three, and the rest get none. A race not listed leaves the buttons as they were.
            switch (race)
            {
                case Race.Human:
                    layerButtons[7].interactable = false;
                    layerButtons[8].interactable = false;
                    layerButtons[9].interactable = false;
                    break;
                case Race.Elf:
                    layerButtons[7].interactable = false;
                    layerButtons[8].interactable = true;
                    layerButtons[9].interactable = false;
                    break;
                case Race.Amari:
                    layerButtons[7].interactable = false;
                    layerButtons[8].interactable = false;
                    layerButtons[9].interactable = true;
                    break;
                case Race.Naga:
                    layerButtons[7].interactable = false;
                    layerButtons[8].interactable = false;
                    layerButtons[9].interactable = false;
                    break;
                case Race.Elemental:
                    layerButtons[7].interactable = false;
                    layerButtons[8].interactable = false;
                    layerButtons[9].interactable = false;
                    break;
                case Race.Angel:
                    layerButtons[7].interactable = true;
                    layerButtons[8].interactable = true;
                    layerButtons[9].interactable = false;
                    break;
                case Race.Demon:
                    layerButtons[7].interactable = true;
                    layerButtons[8].interactable = true;
                    layerButtons[9].interactable = true;
                    break;
            }

            // Highlights the existing button before SetRaceImages replaces the grid, and
            // SetRaceImages then highlights the new button again.
            if (raceButtonDictionary.TryGetValue(race, out RaceButton currentButton))
                currentButton.SetActive();

            SetRaceImages();
        }

        /// <summary>
        /// Recolours a layer. If the equipped style has colours, it switches to its variant in that
        /// colour, and every button in the layer's latest grid switches to its own variant where
        /// one exists. The equipped variant's button is highlighted, and the colour is remembered
        /// for later grids and fits.
        /// </summary>
        public void SetClothingColor(ClothingLayer layer, ClothingColor color)
        {
            string currentStyle = CurrentCharacter.StyleData[(byte) layer];
            ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][currentStyle];

            //Set Character equipped
            if (clothingLayerData.hasColors)
            {
                // GetClothingColor can return null when the style lacks this colour; then nothing
                // is equipped and no button is highlighted below.
                clothingLayerData = clothingLayerData.GetClothingColor(color);
                if (clothingLayerData != null)
                    SetClothingLayerData(clothingLayerData, layer);
            }
            
            //Set color preview
            // A layer whose grid was never opened has no preview buttons to recolour.
            foreach (ClothingImageButton imageButton in clothingImageButtonDictionary.TryGetValue(layer, out List<ClothingImageButton> imageButtons) ? imageButtons : new List<ClothingImageButton>())
            {
                var data = imageButton.clothingLayerData.GetClothingColor(color);
                if (data)
                {
                    // The button is re-keyed by its variant so that highlighting by equipped data
                    // finds it; the old key stays in the dictionary.
                    clothingImageDictionary[data] = imageButton;
                    imageButton.SetClothingImage(data, layer);
                }
            }
            
            //Set as active color preview
            if (clothingLayerData != null)
                if (clothingImageDictionary.TryGetValue(clothingLayerData, out ClothingImageButton clothingImageButton))
                    clothingImageButton.SetActive();
            
            // The colour is stored even when the equipped style had no such variant, so the next
            // grid still previews it.
            currentClothingColorDictionary[layer] = color;
        }

        /// <summary>
        /// Equip layers without putting on clothing and setting current data
        /// </summary>
        private void EquipLayers(List<ClothingLayerData> layers)
        {
            // Each data is filed only under the layer of its first ClotherLayerInfo, whereas
            // SetClothingLayerData writes every listed layer. currentClothingDictionary and the
            // grid are left untouched.
            foreach (ClothingLayerData clothingLayerData in layers)
            {
                CurrentCharacter.StyleData[(byte) clothingLayerData.ClotherLayerInfo[0].clothingLayer] = clothingLayerData.name;
                _layers.SetClothingLayer(clothingLayerData);
            }
        }
        
        /// <summary>
        /// Moves a layer to the next style in OrderedIDs that passes IncompatibleLayer, stepping by
        /// amount. Body is skipped unless cycleBody is set, and layers absent from ClothingStyles
        /// are ignored. The result is equipped without refreshing the colours or re-fitting other
        /// layers.
        /// </summary>
        public void CycleLayer(int amount, ClothingLayer layer, bool cycleBody = false)
        {
            if ((!cycleBody && layer == ClothingLayer.Body) || !CharacterClothingStyles.Instance.ClothingStyles.ContainsKey(layer))
                return;
            
            string currentStyle = CurrentCharacter.StyleData[(byte) layer];
            
            int tries = 0;
            
            List<string> layerOrders = CharacterClothingStyles.Instance.OrderedIDs[layer];

            // IndexOf returns -1 when the current style is not in the list, so a +1 step lands on
            // index 0. Likewise, with 4 styles, index 3 and amount 1, the next index is 0.
            int index = layerOrders.IndexOf(currentStyle);
            
            ClothingLayerData clothingLayerData;
            do
            {
                index = Utilities.Mod(index + amount, layerOrders.Count);
                clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][layerOrders[index]];
                // The try cap ends the loop when no style fits, and the last candidate examined is
                // then equipped anyway.
                tries++;
                if (tries >= 5000)
                    break;
            } while (IncompatibleLayer(clothingLayerData));
            
            SetClothingLayerData(clothingLayerData, layer, false);
        }

        /// <summary>
        /// Returns true when the style's availableRaces lacks the race, or when it requires a
        /// compatible body and none of its non-null compatibleBodies has the name of the body
        /// stored in StyleData. When the current body allows human hair, hair styles are checked as
        /// if the race were Human.
        /// </summary>
        private bool IncompatibleLayer(ClothingLayerData clothingLayerData)
        {
            Race race = (Race) CurrentCharacter.race;
            
            if (currentClothingDictionary.TryGetValue(ClothingLayer.Body, out ClothingLayerData data))
                if (data.canUseHumanHair)
                    if (clothingLayerData.ClotherLayerInfo[0].clothingLayer == ClothingLayer.Hair)
                        race = Race.Human;
            
            return !clothingLayerData.availableRaces.Contains(race) || 
                   (clothingLayerData.requiresCompatibleBody &&
                    !clothingLayerData.compatibleBodies
                        .Any(x => x != null && x.name.Equals(CurrentCharacter.StyleData[(byte) ClothingLayer.Body])));
        }

        /// <summary>
        /// Finalises the character. Each chosen style that carries armorData becomes an armour item
        /// in the matching vanity slot, its layer goes back to the defaultLayers style, and the
        /// character is passed to GameSave.
        /// </summary>
        public void AddNewCharacter()
        {
            // ToList takes a snapshot of the values, because SetClothingLayerData overwrites
            // entries of currentClothingDictionary inside this loop.
            foreach (ClothingLayerData layerData in currentClothingDictionary.Values.ToList())
            {
                if (layerData.armorData != null)
                {
                    int vanityIndex = PlayerInventory.GetVanityIndexByArmorType(layerData.armorData.armorType);
                    CurrentCharacter.Items[(short) vanityIndex] = new InventoryItemData{Amount = 1, Item = layerData.armorData.GenerateArmorItem()};
                    Debug.Log("Index" + vanityIndex);
                    
                    ClothingLayer layer = layerData.ClotherLayerInfo[0].clothingLayer;
                    // Passing false skips the colour-row rebuild and the body re-fit.
                    SetClothingLayerData(defaultLayers[layer], layer, false);
                }
            }
            
            GameSave.Instance.AddNewCharacter(CurrentCharacter);
        }

        /// <summary>
        /// Randomises eight layers in a fixed order, then applies the full style set to the
        /// preview. Body is equipped with the default flag, so it re-fits every other layer, which
        /// can replace the Hair just drawn; the layers after Body are drawn against the new body.
        /// </summary>
        public void RandomClothing()
        {
            RandomClothingLayer(ClothingLayer.Hair);
            RandomClothingLayer(ClothingLayer.Body);
            RandomClothingLayer(ClothingLayer.Eyes);
            RandomClothingLayer(ClothingLayer.Chest);
            RandomClothingLayer(ClothingLayer.FrontGloves);
            RandomClothingLayer(ClothingLayer.Pants);
            RandomClothingLayer(ClothingLayer.Back);
            RandomClothingLayer(ClothingLayer.Hat);

            CharacterClothingStyles.Instance.SetCharacterStyles(_layers, CurrentCharacter);
        }
        
        /// <summary>
        /// Draws random styles from OrderedIDs until one passes the same race and body checks as
        /// IncompatibleLayer, minus its human-hair exception. It then equips that style with the
        /// colour row refreshed.
        /// </summary>
        public void RandomClothingLayer(ClothingLayer layer)
        {
            if (!CharacterClothingStyles.Instance.ClothingStyles.ContainsKey(layer))
                return;
            
            List<string> list = CharacterClothingStyles.Instance.OrderedIDs[layer];
            
            int index;
            ClothingLayerData clothingLayerData;
            do
            {
                // With int arguments, Random.Range excludes its upper bound, so the index runs
                // from 0 to Count-1.
                index = Random.Range(0, CharacterClothingStyles.Instance.OrderedIDs[layer].Count);
                clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][list[index]];
            } while (!clothingLayerData.availableRaces.Contains((Race) CurrentCharacter.race) ||
                     (clothingLayerData.requiresCompatibleBody &&
                      !clothingLayerData.compatibleBodies.Any(x =>
                          x != null && x.name.Equals(CurrentCharacter.StyleData[(byte) ClothingLayer.Body]))));
            
            SetClothingLayerData(clothingLayerData, layer);
        }

        /// <summary>
        /// Central equip step. It writes the style name into StyleData for every layer the style
        /// covers, updates the preview from the entry stored for the requested layer, records the
        /// style as current and highlights its grid button. With the flag true, which is the
        /// default, it also rebuilds the colour row and, for Body, re-fits all other layers.
        /// </summary>
        public void SetClothingLayerData(ClothingLayerData clothingLayerData, ClothingLayer layer, bool getCompatibleClothesForBody = true)
        {
            // A style that spans several layers claims each of them: if its ClotherLayerInfo lists
            // two layers, both StyleData entries get its name.
            foreach (ClothingLayerInfo info in clothingLayerData.ClotherLayerInfo)
                CurrentCharacter.StyleData[(byte) info.clothingLayer] = clothingLayerData.name;
            
            // A null entry in ClothingStyles clears that preview layer instead of passing null
            // data on.
            if (CharacterClothingStyles.Instance.ClothingStyles[layer][CurrentCharacter.StyleData[(byte) layer]] == null)
                _layers.SetClothingLayer(layer, null, null, null);
            else
                _layers.SetClothingLayer(CharacterClothingStyles.Instance.ClothingStyles[layer][CurrentCharacter.StyleData[(byte) layer]]);

            currentClothingDictionary[layer] = clothingLayerData;

            if (clothingImageDictionary.TryGetValue(clothingLayerData, out ClothingImageButton button))
                button.SetActive();
            
            // The fitting loops in CycleLayer and FindCompatibleClothing pass false, so a re-fit
            // never starts another body re-fit and never rebuilds the colour buttons partway
            // through.
            if (getCompatibleClothesForBody)
                SetClothingColors(currentClothingDictionary[layer], layer);

            if (getCompatibleClothesForBody && layer == ClothingLayer.Body)
                FindBestClothingFit();
        }

        /// <summary>
        /// Keeps one highlighted image per layer: the previous image returns to the inactive sprite
        /// and the new one gets the active sprite. The implicit bool checks skip images that Unity
        /// has destroyed, such as buttons from a rebuilt grid, and a null image simply clears the
        /// highlight.
        /// </summary>
        public void SetActiveClothingImage(ClothingLayer layer, Image image)
        {
            if (currentClothingImageButtons.ContainsKey(layer) && currentClothingImageButtons[layer] != null && currentClothingImageButtons[layer])
                currentClothingImageButtons[layer].sprite = unactiveClothingLayerImageSprite;
            
            currentClothingImageButtons[layer] = image;
            
            if (currentClothingImageButtons[layer])
                currentClothingImageButtons[layer].sprite = activeClothingLayerImageSprite;
        }

        /// <summary>
        /// Same single-highlight rule for the race grid; the new image must not be null.
        /// </summary>
        public void SetActiveRaceImage(Image image)
        {
            if (currentRaceImageButton != null)
                currentRaceImageButton.sprite = unactiveClothingLayerImageSprite;

            currentRaceImageButton = image;
            
            currentRaceImageButton.sprite = activeClothingLayerImageSprite;
        }

        /// <summary>
        /// Runs the compatibility check on every layer except Body, so the current body decides
        /// what the other layers may keep.
        /// </summary>
        private void FindBestClothingFit()
        {
            foreach (ClothingLayer type in Enum.GetValues(typeof(ClothingLayer)))
                if (type != ClothingLayer.Body)
                    FindCompatibleClothing(type);
        }

        /// <summary>
        /// Keeps the layer's current style if it passes IncompatibleLayer. Otherwise it resets the
        /// layer to the first ordered ID, in the remembered colour when that variant exists, and
        /// cycles forward if that style fails too. For example, if the Elf race is picked while a
        /// Human-only hat is worn, the hat falls back to the first hat ID and then moves on to the
        /// first one Elves may wear.
        /// </summary>
        private void FindCompatibleClothing(ClothingLayer layer, bool cycleBody = false)
        {
            ClothingLayerData clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][CurrentCharacter.StyleData[(byte) layer]];
            if (IncompatibleLayer(clothingLayerData))
            {
                CurrentCharacter.styleData[(byte)layer] = CharacterClothingStyles.Instance.OrderedIDs[layer][0];

                clothingLayerData = CharacterClothingStyles.Instance.ClothingStyles[layer][CharacterClothingStyles.Instance.OrderedIDs[layer][0]];
                
                if (currentClothingDictionary.TryGetValue(layer, out ClothingLayerData currentLayerData) &&
                    currentClothingColorDictionary.TryGetValue(layer, out ClothingColor currentClothingColor))
                {
                    ClothingLayerData newLayerData = clothingLayerData.GetClothingColor(currentClothingColor);
                    if (newLayerData != null)
                        clothingLayerData = newLayerData;
                }
                
                SetClothingLayerData(clothingLayerData, layer, false);
            }
            
            // cycleBody is passed through so that SetRace can let the Body layer itself advance;
            // for every other caller Body stays put.
            if (IncompatibleLayer(clothingLayerData))
                CycleLayer(1, layer, cycleBody);
        }
    }
}
