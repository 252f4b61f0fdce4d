/*
 * Central in-game UI controller reached through the static Instance. Its Update routes Escape and
 * hotkeys to the inventory, cooking and external panels, and it drives the overnight screen until
 * the local player, and in multiplayer the other players, are done. Panels opened through OpenUI
 * are reparented into a shared container and returned to a given parent on close, with the action
 * bar hidden meanwhile. ExitGame saves, fades out and unloads the active scene, and ResetEvents
 * then clears the static delegates and flags that survive scene loads. Initialize has to run
 * before the inventory methods because it sets Instance and playerInventory.
 */
using System;
using System.Collections.Generic;
using BeardedManStudios.Forge.Networking.Unity;
using DG.Tweening;
using QFSW.QC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Steamworks;
using ForgeSteamworksNETExample;

namespace Wish
{
    public class UIHandler : MonoBehaviour, IPlayerOwnerInitialized
    {
        /// <summary>
        /// Assigned only in Initialize; static readers such as InventoryOpen report false until
        /// then.
        /// </summary>
        public static UIHandler Instance;
        
        public GameObject _cookingUI;
        
        [SerializeField]
        private GameObject _inventoryUI;
        [SerializeField]
        private GameObject _craftingTableUI;
        [SerializeField]
        private GameObject _externalUI;
        public GameObject ExternalUI { get { return _externalUI; } }
        [SerializeField]
        private GameObject _wishBottle;
        [SerializeField]
        private RectTransform _actionBar;
        [SerializeField]
        private GameObject _overnightUI;
        
        public Selector selector;
        private Canvas canvas;

        private PlayerInventory playerInventory;
        
        /// <summary>
        /// Static, so subscribers outlive a session unless ResetEvents clears them.
        /// </summary>
        public static UnityAction OnInventoryClosed, OnInventoryOpened;
        /// <summary>
        /// Invoked once by CompleteOvernightUI and then cleared, so handlers added for one night
        /// never fire for the next.
        /// </summary>
        public UnityAction OnCompleteOvernight;
        
        public static bool InventoryOpen
        {
            get
            {
                if (Instance)
                {
                    // Any one of the inventory, crafting table, external container or current
                    // external panel being active in the hierarchy makes this true.
                    if (!Instance._inventoryUI.activeInHierarchy && !Instance._craftingTableUI.activeInHierarchy &&
                        !(Instance._externalUI && Instance._externalUI.activeInHierarchy) &&
                        !(Instance.externalUI && Instance.externalUI.activeInHierarchy))
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True between HideAllUI and ShowAllUI; while set, both HideActionBar and ShowActionBar
        /// return at once, so closing a panel cannot bring the bar back.
        /// </summary>
        private bool uiHidden;
        
        private Tween hideTween;
        /// <summary>
        /// A non-null hideActionBarTween also marks the bar as hidden or hiding; only ShowActionBar
        /// clears it, so repeated hide calls are ignored.
        /// </summary>
        protected Tween hideActionBarTween, showActionBarTween;

        /// <summary>
        /// Time.time when the overnight screen opened, used for the 30 second auto-continue and the
        /// 5 second multiplayer wait.
        /// </summary>
        private float timeStartedOvernight;
        // No night is pending until the overnight screen opens.
        private bool completeOvernight = true;
        
        private void Update()
        {
            // Nothing runs until a player exists, since the overnight handling calls into
            // Player.Instance.
            if (!Player.Instance)
                return;

            // Escape handles one layer per press, in this priority: the console, an external
            // panel, the cooking or inventory screens, and otherwise it opens the Options panel,
            // which pauses single-player games.
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                if (QuantumConsole.Instance.IsActive)
                {
                    QuantumConsole.Instance.Deactivate();
                }
                else if (uiOpen)
                {
                    CloseExternalUI();
                }
                else if (_cookingUI.activeInHierarchy || _inventoryUI.activeInHierarchy)
                {
                    _cookingUI.SetActive(false);
                    CloseInventory();
                }
                else
                {
                    OpenInventory((int)MajorInventoryPanel.Options);
                }
            }

            // Hotkeys are ignored during cutscenes and while an external panel is open; Inventory
            // toggles its panel, while Skills and Quests only open theirs.
            if (!Cutscene.Active)
            {
                if (!externalUI)
                {
                    if (PlayerInput.GetButtonDown(Button.Inventory, false))
                    {
                        if (_inventoryUI.activeInHierarchy)
                        {
                            CloseInventory();
                        }
                        else
                        {
                            OpenInventory((int)MajorInventoryPanel.Inventory);
                        }
                    }

                    if (PlayerInput.GetButtonDown(Button.Skills, false))
                    {
                        OpenInventory((int)MajorInventoryPanel.Skills);
                    }

                    if (PlayerInput.GetButtonDown(Button.Quests, false))
                    {
                        OpenInventory((int)MajorInventoryPanel.Quests);
                    }
                }
            }

            // Any key, not just Continue, ends the overnight screen for the local player.
            if (PlayerInput.GetButtonDown(Button.Continue, true) || Input.anyKey)
            {
                if (_overnightUI.activeInHierarchy)
                    Player.Instance.CompleteOvernight = true;
                if (DialogueController.Instance.DialogueOnGoing && QuantumConsole.Instance.IsActive)
                    QuantumConsole.Instance.Deactivate();
            }

            if (!completeOvernight)
            {
                // After 30 seconds the overnight screen ends for the local player even without
                // input.
                if (Time.time > timeStartedOvernight + 30f && _overnightUI.activeInHierarchy)
                    Player.Instance.CompleteOvernight = true;
                if (GameManager.Multiplayer)
                {
                    // Before the local player is done, or within the first 5 seconds, every
                    // network player must report completeOvernight or the method returns and
                    // retries next frame. Once the local player is done and 5 seconds have passed,
                    // the screen completes without checking them.
                    if (!Player.Instance.CompleteOvernight || Time.time < timeStartedOvernight + 5f)
                    {
                        foreach (NetworkPlayer networkPlayer in NetworkGameManager.Instance.networkPlayers.Values)
                        {
                            if(!networkPlayer.networkObject.completeOvernight)
                                return;
                        }
                    }
                    CompleteOvernightUI();
                }
                else
                {
                    // Single player completes as soon as the local player is done.
                    if(Player.Instance.CompleteOvernight)
                        CompleteOvernightUI();
                }
            }
        }

        public void OpenCookingUI()
        {
            _cookingUI.SetActive(true);
        }
        public void CloseCookingUI()
        {
            _cookingUI.SetActive(false);
        }
        public void OpenCraftingTableUI()
        {
            _craftingTableUI.SetActive(true);
        }
        public void CloseCraftingTableUI()
        {
            _craftingTableUI.SetActive(false);
        }
        
        public void OpenInventory(int majorPanel = 0)
        {
            _inventoryUI.SetActive(true);
            OnInventoryOpened?.Invoke();
            playerInventory.EnableInventory(majorPanel);
            // Only the Options panel in single player pauses the game; any other open sets the
            // time scale back to 1, which also undoes an earlier pause.
            if (majorPanel == (int)MajorInventoryPanel.Options && !GameManager.Multiplayer)
            {
                Time.timeScale = 0;
            }
            else Time.timeScale = 1;
        }
        public void OpenSettings()
        {
        }
        public void CloseSettings()
        {
        }

        public void CloseInventory()
        {
            _inventoryUI.SetActive(false);
            // An item still being dragged goes back into the inventory and its icon is destroyed,
            // so closing mid-drag does not lose it.
            if (Inventory.CurrentItemIcon != null)
            {
                Player.Instance.Inventory.AddItem(Inventory.CurrentItemIcon.item, Inventory.CurrentItemIcon.amount);
                Inventory.CurrentItemIcon.OnPointerExit(null);
                Destroy(Inventory.CurrentItemIcon.gameObject);
            }
            // The inventory is saved on every close, after any dragged item has been returned.
            Player.Instance.Inventory.SavePlayerInventory();
            OnInventoryClosed?.Invoke();
            AudioManager.Instance.PlayAudio(Prefabs.Instance.closeUISound);
            Time.timeScale = 1;
        }

        public void EnableWishBottle(){
            _wishBottle.SetActive(true);
        }

        public void DisableWishBottle(){
            _wishBottle.SetActive(false);
        }

        public void Initialize()
        {
            Instance = this;
            Debug.Log("Initializing UI Handler");
            // Cached for ShowOvernightUI and CompleteOvernightUI, which change its sortingOrder.
            canvas = GetComponent<Canvas>();
            _cookingUI.SetActive(false);
            _inventoryUI.SetActive(false);
            // playerInventory is set only here, so OpenInventory depends on Initialize having run.
            playerInventory = GetComponent<PlayerInventory>();
        }

        /// <summary>
        /// Show all of the UI elements that were hidden by the HideAllUI function.
        /// </summary>
        public void ShowAllUI(bool fast = false)
        {
            // Cleared before ShowActionBar, whose uiHidden guard would otherwise block the show.
            uiHidden = false;
            ShowActionBar(true);
            SingletonBehaviour<GameManager>.Instance?.EnableUI(fast);
        }
        
        /// <summary>
        /// Hide all of the UI elements.
        /// </summary>
        public void HideAllUI(bool fast = false, bool gameManagerUI = true)
        {
            // Called before uiHidden is set, because HideActionBar returns early once it is true.
            HideActionBar(true);
            uiHidden = true;
            // With gameManagerUI false only the action bar and quest tracker hide, and the
            // GameManager's UI stays as it is.
            if(gameManagerUI)
                SingletonBehaviour<GameManager>.Instance?.DisableUI(fast);
        }
        
        public void HideActionBar(bool animate)
        {
            if(uiHidden || hideActionBarTween != null)
                return;
            // A running show animation is stopped so it cannot pull the bar back while it slides
            // out.
            showActionBarTween?.Kill();
            showActionBarTween = null;

            SingletonBehaviour<QuestTracker>.Instance?.SetTempVisible(false);
            
            if (animate)
            {
                // Slides the bar 75 units down over half a second and deactivates it only once the
                // slide ends.
                hideActionBarTween = _actionBar.DOAnchorPos(new Vector2(0, -75), 0.5f)
                    .SetEase(Ease.OutCubic)
                    .OnComplete(() =>
                    {
                        _actionBar.gameObject.SetActive(false);
                    });
            }
            else
            {
                _actionBar.gameObject.SetActive(false);
            }
        }
        public void ShowActionBar(bool animate)
        {
            if(uiHidden)
                return;
            
            // Activated first so an animated show is visible; the hide tween is killed so its
            // completion cannot deactivate the bar again.
            _actionBar.gameObject.SetActive(true);
            hideActionBarTween?.Kill();
            hideActionBarTween = null;
            
            SingletonBehaviour<QuestTracker>.Instance?.SetToPlayerPrefVisible();
            
            if (animate)
            {
                showActionBarTween?.Kill();
                showActionBarTween = _actionBar.DOAnchorPos(Vector2.zero, 0.5f)
                    .SetEase(Ease.OutCubic);
            }
            else
            {
                if(showActionBarTween != null)
                    _actionBar.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
        }

        public void ExitGame()
        {
            Time.timeScale = 1;
            SingletonBehaviour<GameSave>.Instance.SaveGame();
            // The fade takes UnloadGame as its callback, so unloading starts once the screen is
            // black.
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 20, UnloadGame);
        }
        
        public static void ExitGameImmediate()
        {
            // Same steps as ExitGame, callable without an instance.
            Time.timeScale = 1;
            SingletonBehaviour<GameSave>.Instance.SaveGame();
            SingletonBehaviour<ScenePortalManager>.Instance.ScreenFadeInOut(Color.black, 20, UnloadGame);
        }

        public static void UnloadGame()
        {
            Time.timeScale = 1;
            // Stays true until ResetEvents clears it; TilePlaceable checks it to stop moving its
            // marker and to skip destroying it.
            GameManager.SceneTransitioning = true;
            if (NetworkManager.Instance)
            {
                NetworkManager.Instance.Disconnect();
            }
            
            // After the active scene unloads, every root object in SharedManager's scene is
            // destroyed except SharedManager, the player, MainThreadManager and BMSLogger. The
            // condition also needs all four instances to exist, otherwise nothing is destroyed.
            // ResetEvents then runs.
            SceneManager.UnloadSceneAsync(ScenePortalManager.ActiveSceneIndex).completed += operation =>
            {
                Scene scene = SharedManager.Instance.gameObject.scene;
                GameObject[] gameObjects = scene.GetRootGameObjects();
                foreach (GameObject o in gameObjects)
                {
                    if (SharedManager.Instance && o != SharedManager.Instance.gameObject && Player.Instance &&
                        o != Player.Instance.gameObject && MainThreadManager.Instance &&
                        o != MainThreadManager.Instance.gameObject && BMSLogger.Instance &&
                        o != BMSLogger.Instance.gameObject)
                        Destroy(o);
                }

                ResetEvents();
            };
        }
        
        /// <summary>
        /// Resetting all events to null that can call functions once unloading game
        /// </summary>
        public static void ResetEvents()
        {
            SingletonBehaviour<GameSave>.Instance.LoadedWorld = null;
            // Loads build index 0 in single mode, which replaces the loaded scenes; the player
            // object is destroyed explicitly afterwards.
            SceneManager.LoadScene(0);
            if (Player.Instance != null)
            {
                Destroy(Player.Instance.gameObject);
            }
            // Static delegates outlive scene loads, so each handler registered during the session
            // is dropped to keep it from running against destroyed objects in the next one.
            Player.OnEnterCombat = null;
            Player.OnExitCombat = null;
            Player.spell1Event = null;
            Player.spell2Event = null;
            Player.OnObtainedWeapon = null;
            Player.OnPlayerInitializedAsOwner = null;
            Player.onAirSkip = null;
            Player.onCompleteSleep = null;
            Player.useEvent = null;
            GameManager.onDecorationPlaced = null;
            GameManager.onDecorationMetaUpdated = null;
            GameManager.onDecorationDeleted = null;
            GameManager.onGameManagerInitialized = null;
            GameSave.onSetProgressBoolWorld = null;
            GameSave.onSetProgressFloatWorld = null;
            GameSave.onSetProgressIntWorld = null;
            GameSave.onSetProgressStringWorld = null;
            GameSave.onSetProgressBoolWorldFromRPC = null;
            GameSave.onSetProgressFloatWorldFromRPC = null;
            GameSave.onSetProgressStringWorldFromRPC = null ;
            GameSave.onSetProgressStringWorldFromRPC = null;
            GameSave.onAddCoins = null ;
            Axe.onAxeHit = null;
            Pickaxe.onPickaxeHit = null;
            Hoe.onHoe = null;
            WateringCan.onWater = null;
            WateringCan.onWateringCanEmpty = null;
            WateringCan.onFillUpWateringCan = null;
            // The static flags, counters and collections from here on return to their starting
            // values, with new collections replacing the old ones.
            WateringCan.OverWaterSource = false;
            Seeds.onPlant = null;
            Crop.onCropWatered = null;
            FishingRod.winMiniGame = null;
            FishSpawnManager.CanSpawnFish = true;
            OnInventoryClosed = null;
            OnInventoryOpened = null;
            LiamWheat.onCutLiamWheat = null;
            AI.onAIInitialized = null;
            QuestList.OnAcceptQuest = null;
            AnimalSpawnItem.onCreateAnimal = null ;
            PetSpawnItem.onCreatePet = null ;
            NPCManager.onDeleteAnimal = null ;
            NPCManager.onDeletePet = null;
            Pet.onPetEvent = null;
            Animal.onAnimalEvent = null;
            DayCycle.OnDayEnd = null;
            DayCycle.OnDayStart = null;
            DayCycle.OnHourChange = null;
            SingletonBehaviour<GameSave>.Instance.LoadedGame = false;
            SingletonBehaviour<ScenePortalManager>.Instance.FinishedLoadingGame = false;
            SingletonBehaviour<ScenePortalManager>.Instance.FinishedLoadingInitialScenes = false;
            ScenePortalManager.onLoadedWorld = null;
            ScenePortalManager.onLoadedScenes = null;
            ScenePortalManager.onLoadedScene = null;
            ScenePortalManager.onFinishLoadingDecorations = null;
            GameManager.SceneTransitioning = false;
            Cutscene.WithinMultipartCutscene = false;
            Cutscene.Active = false;
            Cutscene.InInstancedCustcene = false;
            CharacterData.onAddEXP = null;
            CharacterData.onLevelUp = null ;
            PlayerInput.disableInputObjects = new HashSet<string>();
            PlayerInput.AllowArrowKeys = true;
            PlayerInput.AllowMovement = true;
            PlayerInput.DisabledButtons = new Dictionary<Button, HashSet<string>>();
            TileManager.onPlaceTile = null ;
            TileManager.onFarm = null;
            TileManager.farmType = FarmType.Normal;
            Cart.currentRoom = 0;
            SkillNode.onSetSkillNode = null;
            Profession.multiplayerNodes = new Dictionary<int, int>();
            SteamworksMultiplayerMenu.selectedLobby = CSteamID.Nil;
            NetworkPlayer.onNetworkPlayerInitialized = null;
            ScenePortalSpot.playerHouseNumber = 0;
        }

        public void ShowOvernightUI()
        {
            // Clearing completeOvernight starts the polling in Update; sortingOrder 20 draws this
            // canvas above canvases with lower orders until CompleteOvernightUI restores 0.
            completeOvernight = false;
            canvas.sortingOrder = 20;
            _overnightUI.SetActive(true);
            timeStartedOvernight = Time.time;
        }
        public void CompleteOvernightUI()
        {
            if (canvas)
            {
                canvas.sortingOrder = 0;
            }

            _overnightUI.SetActive(false);

            // A throwing subscriber is only logged, so the night still finishes and the player
            // still wakes.
            try
            {
                OnCompleteOvernight?.Invoke();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            OnCompleteOvernight = null;
            
            // Stops the polling in Update before the player finishes sleeping.
            completeOvernight = true;
            Player.Instance.FinishSleeping();
        }
        
        #region External UI

        /// <summary>
        /// uiOpen and externalUI track the single panel shown through OpenUI; another OpenUI while
        /// one is open is ignored.
        /// </summary>
        protected bool uiOpen;
        
        /// <summary>
        /// The parent the panel returns to on close, as passed by the caller of OpenUI rather than
        /// read from the panel.
        /// </summary>
        protected Transform originalParent;
        protected GameObject externalUI;
        public Inventory ExternalInventory { get; set; }

        /// <summary>
        /// Opens a custom UI that isn't served through on the base UIHandler.
        /// <param name="ui"></param>
        /// <param name="parent"></param>
        /// </summary>
        public void OpenUI(GameObject ui, Transform parent)
        {
            if (uiOpen)
                return;
            
            // Reparented into the shared container, then reset to unit scale at the container's
            // origin before the open animation.
            ui.transform.SetParent(ExternalUI.transform);
            originalParent = parent;

            externalUI = ui;
            ExternalUI.SetActive(true);
            HideActionBar(true);

            ui.transform.localScale = Vector3.one;

            ui.transform.localPosition = Vector3.zero;
            ui.SetActive(true);
            Utilities.DOUIOpen(ui.transform);
            uiOpen = true;
        }

        private void CloseExternalUI()
        {
            CloseExternalUI(externalUI);
        }
        
        public void CloseExternalUI(GameObject ui)
        {
            // Ignored unless the given panel is the one currently open, so a close call for any
            // other panel has no effect.
            if (!uiOpen || ui != externalUI)
            {
                return;
            }

            externalUI.transform.SetParent(originalParent);
            ExternalUI.SetActive(false);
            ShowActionBar(true);
            externalUI.SetActive(false);
            externalUI = null;
            uiOpen = false;
            // Raises OnInventoryClosed as well, so its listeners see external panels close like
            // the inventory.
            OnInventoryClosed?.Invoke();
            AudioManager.Instance.PlayAudio(Prefabs.Instance.closeUISound);
        }

        #endregion
    }
}
