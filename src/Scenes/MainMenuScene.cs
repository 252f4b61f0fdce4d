/*
 * Builds the menu scene entirely in code. Build makes the clothing style table first, because both
 * the boot object and the character creator read that one dictionary. It then makes the boot
 * object, the music and the menu character, and builds the canvas last because the canvas needs
 * that character. Every object comes from Child, and every label and button from Text and Button,
 * so hierarchy names are the strings given here. Inspector-style fields are written through Set by
 * field name, and Rig fills the body-part fields of each layer rig by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ForgeSteamworksNETExample;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UIButton = UnityEngine.UI.Button;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The first scene: the boot object kept for the whole run (SharedManager with the saves, the
    /// clothing styles and the scene loader), the menu music, the walking menu character and the
    /// menu canvas, one child per menu, with the buttons wired to the menu's methods. Art is blank.
    /// </summary>
    public static class MainMenuScene
    {
        public const string Name = "MainMenu";

        /// <summary>
        /// Read once; every all-race style and every race sprite entry walks this array, so adding
        /// a Race value reaches both without other changes.
        /// </summary>
        private static readonly Race[] AllRaces = (Race[])Enum.GetValues(typeof(Race));

        /// <summary>
        /// Order matters: BuildMenuPlayer must run before BuildMenus, which hands the player to the
        /// controller and reads its PlayerAnimationLayers child for the creator.
        /// </summary>
        public static void Build()
        {
            Dictionary<ClothingLayer, List<ClothingLayerData>> styles = ClothingStyles();
            BuildBoot(styles);
            BuildMusic();
            Player menuPlayer = BuildMenuPlayer();
            BuildMenus(menuPlayer, styles);
        }

        /// <summary>
        /// SharedManager keeps its object across loads, so the save store, the styles and the
        /// scene loader live on it.
        /// </summary>
        private static void BuildBoot(Dictionary<ClothingLayer, List<ClothingLayerData>> styles)
        {
            // The player layers fall back to these when a style has no material of its own.
            Resources.Register("Materials/PlayerMaterial_Breath", new Material(Shader.Find("Sprites/Default")));
            Resources.Register("Materials/PlayerMaterial_NoBreath", new Material(Shader.Find("Sprites/Default")));
            // Every component below sits on this one object, so they all persist together across
            // scene loads.
            GameObject boot = new GameObject("SharedManager");
            boot.AddComponent<SharedManager>();
            boot.AddComponent<GameSave>();
            // The same dictionary instance is later passed to the creator, so both see identical
            // ClothingLayerData objects.
            Set(boot.AddComponent<CharacterClothingStyles>(), "_styles", styles);
            ScenePortalManager portals = boot.AddComponent<ScenePortalManager>();
            // The fade image is a child of the boot object, so it persists with the portal manager
            // that uses it.
            portals.screenFade = Child("ScreenFade", boot.transform).AddComponent<Image>();
            // Starts fully transparent, so the menu is not covered until a fade is run.
            portals.screenFade.color = Color.clear;
            portals.loadingGameTMP = Text("LoadingGame", boot.transform, "");
        }

        private static void BuildMusic()
        {
            GameObject music = new GameObject("MenuMusic");
            AudioSource source = music.AddComponent<AudioSource>();
            // One second of silent mono audio (44100 samples at 44100 Hz), looped, so the source
            // always has a clip to play.
            source.clip = AudioClip.Create("MenuMusic", 44100, 1, 44100, false);
            source.loop = true;
            // Added after the AudioSource, so the source is already on the object when this
            // component's Awake runs.
            music.AddComponent<MenuMusic>();
        }

        private static Player BuildMenuPlayer()
        {
            GameObject root = new GameObject("MenuPlayer");
            Player player = root.AddComponent<Player>();
            root.AddComponent<PlayerMainMenu>();
            // The animation layers sit on a Graphics child rather than on the player root, which
            // is where the creator later finds them with GetComponentInChildren.
            PlayerAnimationLayers layers = Child("Graphics", root.transform).AddComponent<PlayerAnimationLayers>();
            // Written before Rig, which skips any field that already holds an object, so the
            // player reference is never replaced.
            Set(layers, "_player", player);
            Rig(layers);
            return player;
        }

        private static void BuildMenus(Player menuPlayer, Dictionary<ClothingLayer, List<ClothingLayerData>> styles)
        {
            GameObject canvas = new GameObject("MenuCanvas");
            canvas.AddComponent<Canvas>();
            MainMenuController menu = canvas.AddComponent<MainMenuController>();
            menu.platform = MultiplayerPlatform.Native;
            menu.mainMenuPlayerController = menuPlayer;
            // Both multiplayer menu components are added to the canvas; the controller chooses
            // between them by its platform field, set to Native above.
            menu.steamMenu = canvas.AddComponent<SteamworksMultiplayerMenu>();
            menu.nativeMenu = canvas.AddComponent<MultiplayerMenu>();
            Transform root = canvas.transform;

            // Each Menu is a child of the canvas with its own title text, and the controller keeps
            // the GameObject to switch screens.
            menu.homeMenu = Menu("HomeMenu", root, "Main Menu");
            Button("Play", menu.homeMenu, "Play", menu.LoadModeMenu);
            Button("Options", menu.homeMenu, "Options", menu.LoadOptions);
            Button("PatchNotes", menu.homeMenu, "Patch Notes", menu.LoadPatchNotes);
            // No click action is passed here; OpenURL is added to the button's own object, so
            // GetComponent below finds the button that Button() created.
            OpenURL website = Button("Website", menu.homeMenu, "Website").gameObject.AddComponent<OpenURL>();
            website.url = "https://example.com/";
            website.GetComponent<UIButton>().onClick.AddListener(website.Open);
            Button("Exit", menu.homeMenu, "Exit", menu.Exit);

            menu.modeMenu = Menu("ModeMenu", root, "Mode");
            // Two listeners on one click, registered in the given order: the mode flag is set
            // before the single-player screen opens.
            Button("SinglePlayer", menu.modeMenu, "Single Player", menu.SetSinglePlayer, menu.LoadSinglePlayerMenu);
            Button("Multiplayer", menu.modeMenu, "Multiplayer", menu.SetMultiplayer, menu.LoadMultiplayerMenu);
            Button("Back", menu.modeMenu, "Back", menu.HomeMenu);

            menu.multiplayerMenu = Menu("MultiplayerMenu", root, "Multiplayer");
            Button("Host", menu.multiplayerMenu, "Host", menu.Host);
            Button("Join", menu.multiplayerMenu, "Join", menu.Connect);
            Button("Back", menu.multiplayerMenu, "Back", menu.LoadModeMenu);

            menu.singlePlayerMenu = Menu("CharacterMenu", root, "Characters");
            Button("LoadCharacter", menu.singlePlayerMenu, "Load Character", menu.LoadCharacterMenu);
            Button("Back", menu.singlePlayerMenu, "Back", menu.LoadModeMenu);

            menu.newCharacterMenu = Menu("NewCharacterMenu", root, "New Character");
            // newCharacterMenu must be assigned first, because BuildCharacterCreation builds onto
            // that object.
            menu.characterCreation = BuildCharacterCreation(menu, menuPlayer, styles);
            // Made after characterCreation is assigned; binding GenerateNewCharacter on a null
            // field would throw a NullReferenceException while the delegate is created.
            Button("NewCharacter", menu.singlePlayerMenu, "New Character", menu.NewCharacterMenu, menu.characterCreation.GenerateNewCharacter);

            menu.loadCharacterMenu = Menu("LoadCharacterMenu", root, "Load Character");
            LoadCharacterMenu load = menu.loadCharacterMenu.AddComponent<LoadCharacterMenu>();
            // Saves is the parent the load menu fills with copies of the save panel prefab.
            Set(load, "_characterSelectPanel", Child("Saves", menu.loadCharacterMenu.transform).transform);
            Set(load, "_savePanelPrefab", SavePanelPrefab());
            Button("Back", menu.loadCharacterMenu, "Back", menu.LoadSinglePlayerMenu);

            menu.connectMenu = Menu("ConnectMenu", root, "Connect");
            // The two connect panels share one Connect screen and one Back button; each panel's
            // button calls its own multiplayer component.
            menu.nativeConnectMenu = Child("NativeConnect", menu.connectMenu.transform);
            Button("Connect", menu.nativeConnectMenu, "Connect", menu.nativeMenu.Connect);
            menu.steamConnectMenu = Child("SteamConnect", menu.connectMenu.transform);
            Button("JoinLobby", menu.steamConnectMenu, "Join Lobby", menu.steamMenu.ConnectToServer);
            Button("Back", menu.connectMenu, "Back", menu.LoadMultiplayerMenu);

            menu.lobbyMenu = Menu("LobbyMenu", root, "Lobby");
            menu.playerList = Child("PlayerList", menu.lobbyMenu.transform).transform;
            // The host starts the game once every player's panel in the list is ready.
            menu.playerList.gameObject.AddComponent<Lobby>();
            // The lobby's player panel prefab is handed to NetworkPrefabs.NetworkManager, and the
            // result is stored on the native menu.
            menu.nativeMenu.networkManager = NetworkPrefabs.NetworkManager(PlayerInfoPanelPrefab());
            Button("Start", menu.lobbyMenu, "Start", menu.PlayGame);
            // Back here calls the native menu's Leave instead of switching screens directly.
            Button("Back", menu.lobbyMenu, "Back", menu.nativeMenu.Leave);

            menu.optionsMenu = Menu("OptionsMenu", root, "Options");
            BuildOptions(menu.optionsMenu);
            Button("Back", menu.optionsMenu, "Back", menu.HomeMenu);

            menu.patchNotes = Menu("PatchNotesMenu", root, "Patch Notes");
            Text("Notes", menu.patchNotes.transform, "Nothing new.");
            Button("Back", menu.patchNotes, "Back", menu.HomeMenu);
        }

        /// <summary>
        /// The creator: name field, gender and race buttons, one tab per offered layer (entries 7
        /// to 9 are the race-only hat, wings and tail), the style and colour grids, arrows, random,
        /// confirm (wired by SetupButtons) and back, and the menu preview.
        /// </summary>
        private static CharacterCreation BuildCharacterCreation(MainMenuController menu, Player menuPlayer, Dictionary<ClothingLayer, List<ClothingLayerData>> styles)
        {
            // The creator's widgets all go on the New Character screen object, which also carries
            // the CharacterCreation component.
            GameObject screen = menu.newCharacterMenu;
            Transform parent = screen.transform;
            CharacterCreation creation = screen.AddComponent<CharacterCreation>();

            creation.nameInputField = Child("NameInput", parent).AddComponent<TMP_InputField>();
            // The edited string is ignored; SetCharacterName reads the field itself.
            creation.nameInputField.onEndEdit.AddListener(delegate { creation.SetCharacterName(); });

            // The Image that Button() added for clicks also serves as the gender highlight.
            Set(creation, "maleImage", Button("Male", screen, "Male", creation.SetMale).GetComponent<Image>());
            Set(creation, "femaleImage", Button("Female", screen, "Female", creation.SetFemale).GetComponent<Image>());

            List<UIButton> layerButtons = new List<UIButton> { Button("RaceTab", screen, "Race", creation.SetRaceImages) };
            string[] tabs = { "Body", "Hair", "Eyes", "Chest", "Pants", "FrontGloves", "Hat", "Back", "Tail" };
            foreach (string layer in tabs)
            {
                // Since C# 5 each foreach pass has its own layer variable, so every tab's lambda
                // keeps its own layer name.
                layerButtons.Add(Button(layer + "Tab", screen, layer, () => creation.SetClothingImages(layer)));
            }
            // The list order is Race first, then the tabs in array order.
            Set(creation, "layerButtons", layerButtons);

            // Only these four layers get previous/next arrows; the other layers are changed only
            // through their tabs.
            foreach (string layer in new[] { "Hair", "Eyes", "Chest", "Pants" })
            {
                Button(layer + "Previous", screen, "<", () => creation.CycleLayerBackward(layer));
                Button(layer + "Next", screen, ">", () => creation.CycleLayerForward(layer));
            }
            Button("Random", screen, "Random", creation.RandomClothing);

            Set(creation, "currentLayerText", Text("CurrentLayer", parent, ""));
            creation.currentClothingTMP = Text("CurrentClothing", parent, "");
            Set(creation, "clothingImagesParent", Child("ClothingImages", parent).transform);
            Set(creation, "colorsText", Text("ColorsLabel", parent, "Colors").gameObject);
            Set(creation, "clothingColorsParent", Child("ClothingColors", parent).transform);

            // The argument true also finds the layers on an inactive object; they are the menu
            // player's Graphics child built in BuildMenuPlayer.
            Set(creation, "_layers", menuPlayer.GetComponentInChildren<PlayerAnimationLayers>(true));
            Set(creation, "raceButtonPrefab", TilePrefab<RaceButton>("RaceButton"));
            Set(creation, "clothingImageButtonPrefab", TilePrefab<ClothingImageButton>("ClothingButton"));
            // The colour tile has only a clothingImage field, set on its root, unlike the
            // two-image tiles from TilePrefab.
            ClothingColorButton colorPrefab = Engine.Prefab("ColorButton").AddComponent<ClothingColorButton>();
            Set(colorPrefab, "clothingImage", colorPrefab.gameObject.AddComponent<Image>());
            Set(creation, "clothingColorButtonPrefab", colorPrefab);
            // Both states use separate blank sprites, so the active tab cannot be told apart
            // visually.
            Set(creation, "activeClothingLayerImageSprite", BlankSprite());
            Set(creation, "unactiveClothingLayerImageSprite", BlankSprite());

            foreach (ClothingColor color in Enum.GetValues(typeof(ClothingColor)))
            {
                // The grey level is the last two digits of the enum value: a value of 7 and a
                // value of 107 both give 0.07.
                float shade = ((int)color % 100) / 100f;
                creation.ClothingColors[color] = new Color(shade, shade, shade, 1f);
            }
            foreach (Race race in AllRaces)
            {
                creation.RaceSprites[race] = BlankSprite();
            }
            foreach (KeyValuePair<ClothingLayer, List<ClothingLayerData>> layer in styles)
            {
                // Index 0 of each list is the default: the first style for most layers, and the
                // empty style for gloves, hat, back and tail. Every list has at least one entry,
                // so [0] is always valid.
                creation.defaultLayers[layer.Key] = layer.Value[0];
            }

            // No action is passed, so this button does nothing until another listener is added.
            menu.confirmCharacterButton = Button("Confirm", screen, "Confirm");
            menu.backCharacterButton = Button("Back", screen, "Back", menu.LoadSinglePlayerMenu);

            // The preview is a second rig whose _characterCreation points to the creator, separate
            // from the menu player's own layers.
            PlayerAnimationLayersMainMenu preview = Child("Preview", parent).AddComponent<PlayerAnimationLayersMainMenu>();
            Set(preview, "_characterCreation", creation);
            // Rig runs after Set, so it fills only the body-part fields and leaves
            // _characterCreation alone.
            Rig(preview);
            menu.createCharacterAnimationLayers = preview;
            return creation;
        }

        internal static void BuildOptions(GameObject options)
        {
            PlayerSettings settings = options.AddComponent<PlayerSettings>();
            // Each Slider call puts a label and a slider next to each other under the options
            // object; the volume and zoom handlers receive the slider's float value.
            Set(settings, "_masterVolumeSlider", Slider("MasterVolume", options, settings.SetMasterAudioLevel));
            Set(settings, "_musicVolumeSlider", Slider("MusicVolume", options, settings.SetMusicAudioLevel));
            Set(settings, "_soundEffectsVolumeSlider", Slider("SoundEffectsVolume", options, settings.SetSoundEffectsAudioLevel));
            Set(settings, "_ambientVolumeSlider", Slider("AmbientVolume", options, settings.SetAmbientSoundAudioLevel));
            Set(settings, "zoomSlider", Slider("Zoom", options, settings.SetZoomLevel));
            Set(settings, "zoomTMP", Text("ZoomLevel", options.transform, ""));

            // The dropdown's caption is a text child of the dropdown itself; changing the choice
            // passes its index to SetResolution.
            TMP_Dropdown resolution = Child("Resolution", options.transform).AddComponent<TMP_Dropdown>();
            resolution.captionText = Text("ResolutionText", resolution.transform, "");
            resolution.onValueChanged.AddListener(settings.SetResolution);
            Set(settings, "_resolutionDropdown", resolution);

            Toggle fullscreen = Child("Fullscreen", options.transform).AddComponent<Toggle>();
            Text("FullscreenLabel", fullscreen.transform, "Fullscreen");
            // Set before the listener is added, so building the menu never calls SetFullscreen.
            fullscreen.isOn = true;
            fullscreen.onValueChanged.AddListener(settings.SetFullscreen);
            Set(settings, "_fullscreenToggle", fullscreen);
        }

        /// <summary>
        /// A player's entry in the lobby: a ready toggle, an edit button and a preview of the
        /// character.
        /// </summary>
        private static GameObject PlayerInfoPanelPrefab()
        {
            GameObject prefab = Engine.Prefab("PlayerInfoPanel");
            PlayerInfoPanel panel = prefab.AddComponent<PlayerInfoPanel>();
            // Both buttons are on the prefab, so every copy the lobby makes calls back into its
            // own panel.
            Set(panel, "_readyButton", Button("Ready", prefab, "Ready", panel.ChangeReady));
            Set(panel, "_editButton", Button("Edit", prefab, "Edit", panel.EditAppearance));
            // Unlike the creator preview, this preview has no creation reference set here; Rig
            // gives it only its body-part children.
            PlayerAnimationLayersMainMenu preview = Child("Preview", prefab.transform).AddComponent<PlayerAnimationLayersMainMenu>();
            Rig(preview);
            Set(panel, "playerAnimations", preview);
            return prefab;
        }

        /// <summary>
        /// Returns the SavePanel component rather than its GameObject, which is what
        /// LoadCharacterMenu's _savePanelPrefab field takes.
        /// </summary>
        private static SavePanel SavePanelPrefab()
        {
            GameObject prefab = Engine.Prefab("SavePanel");
            SavePanel panel = prefab.AddComponent<SavePanel>();
            Transform parent = prefab.transform;
            panel.saveNumberText = Text("SaveNumber", parent, "");
            panel.playerImage = Child("PlayerImage", parent).AddComponent<Image>();
            panel.playerNameText = Text("PlayerName", parent, "");
            panel.dayYearText = Text("DayYear", parent, "");
            panel.timeOfDayText = Text("TimeOfDay", parent, "");
            panel.coinText = Text("Coins", parent, "");
            panel.wishCountText = Text("Wishes", parent, "");
            // Neither button gets an action here; they need listeners added elsewhere.
            panel.selectButton = Button("Select", prefab, "Play");
            panel.deleteButton = Button("Delete", prefab, "Delete");
            return panel;
        }

        /// <summary>
        /// A grid tile: a background image to click, with the picture on a child.
        /// </summary>
        private static T TilePrefab<T>(string name) where T : MonoBehaviour
        {
            // T must have fields named background and clothingImage, because Set writes both names
            // for RaceButton and ClothingImageButton alike.
            GameObject prefab = Engine.Prefab(name);
            T tile = prefab.AddComponent<T>();
            Set(tile, "background", prefab.AddComponent<Image>());
            Set(tile, "clothingImage", Child("Image", prefab.transform).AddComponent<Image>());
            return tile;
        }

        /// <summary>
        /// Every layer gets a first style for all races (index 0 dresses a new character); the
        /// creator's layers get a few more, most in three colours, and the hat, wings and tail
        /// layers start empty and have race-only styles.
        /// </summary>
        private static Dictionary<ClothingLayer, List<ClothingLayerData>> ClothingStyles()
        {
            Material material = new Material(Shader.Find("Sprites/Default"));
            Dictionary<ClothingLayer, List<ClothingLayerData>> styles = new Dictionary<ClothingLayer, List<ClothingLayerData>>();
            // First pass: every ClothingLayer value gets a one-item list, such as "Hair1", so
            // layers that are never overridden below still have a default.
            foreach (ClothingLayer layer in Enum.GetValues(typeof(ClothingLayer)))
            {
                styles[layer] = new List<ClothingLayerData> { Style(layer + "1", layer, material, AllRaces) };
            }
            // Two body styles in three skin tones each give six ClothingLayerData objects, but
            // only the two base styles are in the list.
            styles[ClothingLayer.Body] = Colored(ClothingLayer.Body, material, new[] { "Body1", "Body2" }, ClothingColor.SkinTone1, ClothingColor.SkinTone5, ClothingColor.SkinTone9);
            styles[ClothingLayer.Hair] = Colored(ClothingLayer.Hair, material, new[] { "Hair1", "Hair2", "Hair3" }, ClothingColor.Brown, ClothingColor.Red, ClothingColor.Black);
            styles[ClothingLayer.Eyes] = Colored(ClothingLayer.Eyes, material, new[] { "Eyes1", "Eyes2" }, ClothingColor.Blue, ClothingColor.Green, ClothingColor.Hazel);
            styles[ClothingLayer.Chest] = Colored(ClothingLayer.Chest, material, new[] { "Shirt1", "Shirt2" }, ClothingColor.White, ClothingColor.Red, ClothingColor.Blue);
            styles[ClothingLayer.Pants] = Colored(ClothingLayer.Pants, material, new[] { "Pants1", "Pants2" }, ClothingColor.Blue, ClothingColor.Black, ClothingColor.Gray);
            // Entry 0 is the empty style, so new characters start without gloves, hat, wings or
            // tail.
            styles[ClothingLayer.FrontGloves] = new List<ClothingLayerData> { Empty("NoGloves", ClothingLayer.FrontGloves), Style("Gloves1", ClothingLayer.FrontGloves, material, AllRaces) };
            // Each race-only style lists just its races in availableRaces, while the empty entry
            // allows every race.
            styles[ClothingLayer.Hat] = new List<ClothingLayerData> { Empty("NoHat", ClothingLayer.Hat), Style("Halo", ClothingLayer.Hat, material, Race.Angel), Style("Horns", ClothingLayer.Hat, material, Race.Demon) };
            styles[ClothingLayer.Back] = new List<ClothingLayerData> { Empty("NoWings", ClothingLayer.Back), Style("Wings", ClothingLayer.Back, material, Race.Angel, Race.Demon, Race.Elf) };
            styles[ClothingLayer.Tail] = new List<ClothingLayerData> { Empty("NoTail", ClothingLayer.Tail), Style("Tail", ClothingLayer.Tail, material, Race.Amari, Race.Demon) };
            return styles;
        }

        /// <summary>
        /// Each style comes in the given colours; the first colour is the style itself, and every
        /// variant lists the same colours, so any colour can be picked from any other.
        /// </summary>
        private static List<ClothingLayerData> Colored(ClothingLayer layer, Material material, string[] names, params ClothingColor[] colors)
        {
            List<ClothingLayerData> styles = new List<ClothingLayerData>();
            foreach (string name in names)
            {
                List<ClothingColorData> variants = new List<ClothingColorData>();
                // Names follow the colour index: for "Hair1" with Brown, Red and Black the
                // variants are "Hair1", "Hair1Red" and "Hair1Black".
                for (int i = 0; i < colors.Length; i++)
                {
                    ClothingLayerData variant = Style(i == 0 ? name : name + colors[i], layer, material, AllRaces);
                    // Each variant gets the same list instance, not a copy, so entries added later
                    // in the loop also show up in the earlier variants.
                    variant.clothingColors = variants;
                    variants.Add(new ClothingColorData { clothingColor = colors[i], clothingLayerData = variant });
                }
                // Only the first-colour variant joins the layer list; the other colours are
                // reachable only through its clothingColors.
                styles.Add(variants[0].clothingLayerData);
            }
            return styles;
        }

        private static ClothingLayerData Style(string name, ClothingLayer layer, Material material, params Race[] races)
        {
            // A ScriptableObject instance created at run time, not an asset; name and menuName
            // both take the given string.
            ClothingLayerData style = ScriptableObject.CreateInstance<ClothingLayerData>();
            style.name = name;
            style.menuName = name;
            style.material = material;
            style.availableRaces = new List<Race>(races);
            // Each style gets exactly one layer info entry with one new blank sprite, and Empty
            // relies on that entry being at index 0.
            style.ClotherLayerInfo.Add(new ClothingLayerInfo { clothingLayer = layer, sprites = new[] { BlankSprite() } });
            return style;
        }

        /// <summary>
        /// "None" on a layer: no sprites, so nothing is drawn and its tile is blank.
        /// </summary>
        private static ClothingLayerData Empty(string name, ClothingLayer layer)
        {
            // Null material: the existing comment on BuildBoot says layers then use the registered
            // player materials.
            ClothingLayerData style = Style(name, layer, null, AllRaces);
            // Replaces the single entry that Style added, rather than clearing sprites on it.
            style.ClotherLayerInfo[0] = new ClothingLayerInfo { clothingLayer = layer, sprites = new Sprite[0] };
            return style;
        }

        /// <summary>
        /// Gives each unset body-part field of a layer rig its own child: a mesh part, an
        /// animation index, a UI image or a plain transform, named after the field.
        /// </summary>
        internal static void Rig(MonoBehaviour rig)
        {
            // Public and private instance fields are both scanned, so a serialized private field
            // gets a child just like a public one.
            foreach (FieldInfo field in rig.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // The cast to UnityEngine.Object uses Unity's null check, so a destroyed component
                // also counts as unset. Fields that are not Unity objects also pass this check but
                // match none of the branches below.
                if (field.GetValue(rig) as Object != null)
                {
                    continue;
                }
                // Leading underscores are dropped: a field _head gets a child named head.
                string name = field.Name.TrimStart('_');
                if (field.FieldType == typeof(MeshGenerator))
                {
                    // MeshFilter and MeshRenderer are added before the MeshGenerator, so both
                    // already exist when it is added.
                    GameObject part = Child(name, rig.transform);
                    part.AddComponent<MeshFilter>();
                    part.AddComponent<MeshRenderer>();
                    field.SetValue(rig, part.AddComponent<MeshGenerator>());
                }
                else if (field.FieldType == typeof(AnimationIndex) || field.FieldType == typeof(Image))
                {
                    // Both of these types are components, so AddComponent with the field type
                    // creates exactly the type the field expects.
                    field.SetValue(rig, Child(name, rig.transform).AddComponent(field.FieldType));
                }
                else if (field.FieldType == typeof(Transform))
                {
                    // A plain Transform field gets an empty child object used only for its
                    // position.
                    field.SetValue(rig, Child(name, rig.transform).transform);
                }
            }
        }

        private static GameObject Menu(string name, Transform parent, string title)
        {
            GameObject menu = Child(name, parent);
            Text(name + "Title", menu.transform, title);
            return menu;
        }

        private static GameObject Child(string name, Transform parent)
        {
            GameObject child = new GameObject(name);
            // false keeps the child's local values, so it is not shifted to keep its world
            // position under a UI parent.
            child.transform.SetParent(parent, false);
            return child;
        }

        private static TextMeshProUGUI Text(string name, Transform parent, string text)
        {
            // Every text gets its own child object, so TextMeshProUGUI never shares an object with
            // an Image.
            TextMeshProUGUI tmp = Child(name, parent).AddComponent<TextMeshProUGUI>();
            tmp.text = text;
            return tmp;
        }

        /// <summary>
        /// A button whose label shares its name, so clicking either clicks the button.
        /// </summary>
        internal static UIButton Button(string name, GameObject parent, string label, params UnityAction[] onClick)
        {
            GameObject go = Child(name, parent.transform);
            go.AddComponent<Image>();
            UIButton button = go.AddComponent<UIButton>();
            foreach (UnityAction action in onClick)
            {
                // Null actions are skipped, so a caller may pass an action that might not exist.
                if (action != null)
                {
                    button.onClick.AddListener(action);
                }
            }
            // Added last, as a child of the button object, so the button's Image and listeners are
            // in place first.
            Text(name, go.transform, label);
            return button;
        }

        private static Slider Slider(string name, GameObject parent, UnityAction<float> onValueChanged)
        {
            // The label is a sibling of the slider, not a child, and its text is the raw name,
            // such as MasterVolume.
            Text(name + "Label", parent.transform, name);
            Slider slider = Child(name, parent.transform).AddComponent<Slider>();
            slider.onValueChanged.AddListener(onValueChanged);
            return slider;
        }

        private static Sprite BlankSprite()
        {
            // Each call makes a new 24×24 texture, with the pivot at the bottom centre and 24
            // pixels per unit, so the sprite is one world unit square.
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0f), 24f);
        }

    }
}
