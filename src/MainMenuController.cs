/*
 * Drives the main menu. It keeps one menu panel active at a time, records single player versus
 * multiplayer and host versus client in GameManager statics, rewires the character confirm button
 * to match, and finally starts play. Awake publishes the static Instance that other menu scripts
 * call into, opens the home menu, shows the connect panel for the chosen platform and registers
 * for Steam lobby invites. A new character flows from the confirm button through AddNewCharacter
 * to PlayGame, hosting, or the connect menu. SetSinglePlayer or SetMultiplayer should run before
 * SetupButtons reads those flags.
 */
using BeardedManStudios.Forge.Networking.Unity;
using ForgeSteamworksNETExample;
using Steamworks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Wish
{
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; a later instance's Awake replaces it.
        /// </summary>
        public static MainMenuController Instance;

        /// <summary>
        /// The Odin attribute reruns ChangePlatform when this value is edited in the inspector;
        /// Awake also applies it at start.
        /// </summary>
        [OnValueChanged("ChangePlatform", false)] public MultiplayerPlatform platform;

        [Header("Menus")] public GameObject homeMenu;
        public GameObject singlePlayerMenu;
        public GameObject newCharacterMenu;
        public GameObject loadCharacterMenu;
        public GameObject multiplayerMenu;
        public GameObject connectMenu;
        public GameObject modeMenu;
        public GameObject optionsMenu;
        public GameObject patchNotes;
        public GameObject nativeConnectMenu;
        public GameObject steamConnectMenu;
        public GameObject lobbyMenu;

        public Player mainMenuPlayerController;
        public CharacterCreation characterCreation;
        public PlayerAnimationLayersMainMenu createCharacterAnimationLayers;
        public Transform playerList;
        public SteamworksMultiplayerMenu steamMenu;
        public MultiplayerMenu nativeMenu;
        public UnityEngine.UI.Button confirmCharacterButton;
        public UnityEngine.UI.Button backCharacterButton;

        /// <summary>
        /// Holds the invite callback created in Awake, which routes invites to
        /// OnGameLobbyJoinRequested.
        /// </summary>
        private Callback<GameLobbyJoinRequested_t> gameLobbyJoinRequested;

        private void Awake()
        {
            Instance = this;
            HomeMenu();
            ChangePlatform();
            gameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
        }

        /// <summary>
        /// Starts play with the current save's character. It removes the menu preview player,
        /// writes the character to file, sets fixed character progress flags, grants DLC flags when
        /// Steam is initialized, then picks the start scene from progress.
        /// </summary>
        public void PlayGame()
        {
            Destroy(mainMenuPlayerController.gameObject);
            SingletonBehaviour<GameSave>.Instance.WriteCharacterToFile();
            CutsceneProgressManager.HandleCutsceneProgress();
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("LuciaCutscene", true);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("Slept", true);
            // DLC checks need the Steam API, so without an initialized SteamManager no DLC flags
            // are set; each installed DLC id sets its own character progress flag.
            if (SteamManager.Initialized)
            {
                Debug.Log("Checking for DLC...");
                if (SteamApps.BIsDlcInstalled(new AppId_t(1559320)))
                {
                    Debug.Log("Has baby dragon");
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("BabyDragon", true);
                }
                if (SteamApps.BIsDlcInstalled(new AppId_t(1667610)))
                {
                    Debug.Log("Has baby tiger");
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("BabyTiger", true);
                }
                if (SteamApps.BIsDlcInstalled(new AppId_t(1667600)))
                {
                    Debug.Log("Has withergate mask");
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("WithergateMask", true);
                }
                if (SteamApps.BIsDlcInstalled(new AppId_t(1667620)))
                {
                    Debug.Log("Has sun armor");
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("SunArmor", true);
                }
                if (SteamApps.BIsDlcInstalled(new AppId_t(1667660)))
                {
                    Debug.Log("Has gold record player");
                    SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("GoldRecord", true);
                }
            }

            // A character without the Intro flag starts in TrainInterior. Past the intro, a
            // single-player world with PlacedHouse starts in Tier1House0, and everything else,
            // including every multiplayer game, starts in 2playerfarm.
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Intro"))
            {
                SingletonBehaviour<ScenePortalManager>.Instance.StartGame(new Vector2(76.833336f, 62.520020f), "TrainInterior");
            }
            else if (!GameManager.Multiplayer && SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("PlacedHouse"))
            {
                SingletonBehaviour<ScenePortalManager>.Instance.StartGame(new Vector2(48, 68), "Tier1House0");
            }
            else
            {
                SingletonBehaviour<ScenePortalManager>.Instance.StartGame(new Vector2(355.9167f, 124.1562f), "2playerfarm");
            }
        }

        /// <summary>
        /// Makes the save at characterIndex current before starting; the single-player confirm
        /// button passes Saves.Count - 1, the character just added.
        /// </summary>
        public void PlayGame(int characterIndex)
        {
            SingletonBehaviour<GameSave>.Instance.LoadCharacter(characterIndex);
            PlayGame();
        }

        /// <summary>
        /// Host and Connect only set the host flag; LoadSinglePlayerMenu then rebuilds the confirm
        /// button from it.
        /// </summary>
        public void Host()
        {
            GameManager.Host = true;
            LoadSinglePlayerMenu();
        }

        public void Connect()
        {
            GameManager.Host = false;
            LoadSinglePlayerMenu();
        }

        public void HomeMenu()
        {
            // Clears any lobby already chosen, so LoadConnectMenu opens the connect menu instead
            // of joining directly.
            SteamworksMultiplayerMenu.selectedLobby = CSteamID.Nil;
            EnableMenu(homeMenu);
        }

        public void NewCharacterMenu()
        {
            EnableMenu(newCharacterMenu);
        }

        public void LoadCharacterMenu()
        {
            EnableMenu(loadCharacterMenu);
        }

        public void LoadMultiplayerMenu()
        {
            EnableMenu(multiplayerMenu);
        }

        /// <summary>
        /// With a lobby already selected, for example from an invite, it joins at once instead of
        /// showing the connect menu.
        /// </summary>
        public void LoadConnectMenu()
        {
            if (SteamworksMultiplayerMenu.selectedLobby == CSteamID.Nil)
            {
                EnableMenu(connectMenu);
            }
            else
            {
                steamMenu.ConnectToServer();
            }
        }

        public void LoadLobbyMenu()
        {
            EnableMenu(lobbyMenu);
        }

        public void LoadSinglePlayerMenu()
        {
            SetupButtons();
            EnableMenu(singlePlayerMenu);
        }

        public void LoadModeMenu()
        {
            EnableMenu(modeMenu);
        }

        public void LoadOptions()
        {
            EnableMenu(optionsMenu);
        }

        public void LoadPatchNotes()
        {
            EnableMenu(patchNotes);
        }

        /// <summary>
        /// Activates only the given panel and deactivates the other listed ones; a panel not in the
        /// list, or null, hides them all. The two platform connect panels are left to
        /// ChangePlatform.
        /// </summary>
        public void EnableMenu(GameObject menu)
        {
            homeMenu.SetActive(menu == homeMenu);
            newCharacterMenu.SetActive(menu == newCharacterMenu);
            loadCharacterMenu.SetActive(menu == loadCharacterMenu);
            connectMenu.SetActive(menu == connectMenu);
            lobbyMenu.SetActive(menu == lobbyMenu);
            singlePlayerMenu.SetActive(menu == singlePlayerMenu);
            modeMenu.SetActive(menu == modeMenu);
            multiplayerMenu.SetActive(menu == multiplayerMenu);
            optionsMenu.SetActive(menu == optionsMenu);
            patchNotes.SetActive(menu == patchNotes);
        }

        public void Exit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Only Native and Steam are handled; any other value leaves both connect panels as they
        /// were.
        /// </summary>
        private void ChangePlatform()
        {
            switch (platform)
            {
                case MultiplayerPlatform.Native:
                    nativeConnectMenu.SetActive(true);
                    steamConnectMenu.SetActive(false);
                    break;
                case MultiplayerPlatform.Steam:
                    nativeConnectMenu.SetActive(false);
                    steamConnectMenu.SetActive(true);
                    break;
            }
        }

        public void SetSinglePlayer()
        {
            // Single player always counts as the host.
            GameManager.Multiplayer = false;
            GameManager.Host = true;
            SetupButtons();
        }

        public void SetMultiplayer()
        {
            GameManager.Multiplayer = true;
            SetupButtons();
        }

        /// <summary>
        /// Listeners are cleared first so repeated calls don't stack confirm actions. A multiplayer
        /// host adds the character, then hosts on the chosen platform. A client adds it, makes the
        /// newest save current and goes to connect. Single player adds it and plays the newest
        /// save.
        /// </summary>
        public void SetupButtons()
        {
            confirmCharacterButton.onClick.RemoveAllListeners();

            if (GameManager.Multiplayer)
            {
                if (GameManager.Host)
                {
                    confirmCharacterButton.onClick.AddListener(() =>
                    {
                        characterCreation.AddNewCharacter();
                        // If a NetworkManager already exists, no new server is hosted and only the
                        // character is added.
                        if (!NetworkManager.Instance)
                        {
                            if (platform == MultiplayerPlatform.Steam)
                            {
                                steamMenu.HostServer();
                            }
                            else
                            {
                                nativeMenu.HostServer();
                            }
                        }
                    });
                }
                else
                {
                    confirmCharacterButton.onClick.AddListener(() =>
                    {
                        characterCreation.AddNewCharacter();
                        SingletonBehaviour<GameSave>.Instance.LoadCharacter(SingletonBehaviour<GameSave>.Instance.Saves.Count- 1);
                        LoadConnectMenu();
                    });
                }
            }
            else
            {
                confirmCharacterButton.onClick.AddListener(() =>
                {
                    characterCreation.AddNewCharacter();
                    PlayGame(SingletonBehaviour<GameSave>.Instance.Saves.Count - 1);
                });
                // The back button is shown only on the single-player path; the multiplayer
                // branches leave it unchanged.
                backCharacterButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// For an existing character: a host hosts on the selected platform, and a client goes to
        /// LoadConnectMenu, which joins directly if a lobby is already selected.
        /// </summary>
        public void SelectCharacter()
        {
            if (GameManager.Host)
            {
                if (platform == MultiplayerPlatform.Steam)
                {
                    steamMenu.HostServer();
                }
                else
                {
                    nativeMenu.HostServer();
                }
            }
            else
            {
                LoadConnectMenu();
            }
        }

        /// <summary>
        /// Steam invite handler. It forces multiplayer mode and passes the invited lobby to the
        /// Steam menu. If the connect menu is already open it joins now; otherwise Connect clears
        /// the host flag and opens character selection first.
        /// </summary>
        private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t callback)
        {
            SetMultiplayer();
            steamMenu.SetSelectedLobby(callback.m_steamIDLobby);
            if (connectMenu.activeInHierarchy)
            {
                Debug.Log("Connecting to server from invite.");
                steamMenu.ConnectToServer();
            }
            else
            {
                Debug.Log("Connecting to Server from invite. Selecting character first.");
                Connect();
            }
        }
    }
}
