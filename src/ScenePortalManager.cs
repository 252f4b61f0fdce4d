/*
 * Moves the player between world scenes, or within one, behind a full-screen fade. It keeps a
 * persistent "Player" scene at index 0 and one world scene loaded additively at index 1. Each
 * public entry point starts a coroutine that pauses the player and ramps the alpha of screenFade
 * once per fixed update. The coroutine does its work at full black and then fades back. Scene
 * swaps call UnloadScene before unloading and InitializeScene after loading, and reload save data
 * between them. GameManager.SceneTransitioning marks a swap in progress, and ChangeScene ignores
 * new requests while it is set.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System;

namespace Wish
{
    /// <summary>
    /// Unity runs this component's Awake, OnEnable and Update after components with lower
    /// execution-order values.
    /// </summary>
    [DefaultExecutionOrder(10000)]
    public class ScenePortalManager : SingletonBehaviour<ScenePortalManager>
    {
        public Image screenFade;
        public TextMeshProUGUI loadingGameTMP;
        /// <summary>
        /// Each stage of StartGameRoutine replaces this text, and LoadTextRoutine shows the new
        /// value at the start of its next dot cycle.
        /// </summary>
        private string loadGameText = "Loading World";

        /// <summary>
        /// Set by StartGameRoutine once the world scene is active and InitializeScene has run;
        /// nothing here sets it back to false.
        /// </summary>
        public bool FinishedLoadingInitialScenes { get; set; } = false;

        /// <summary>
        /// Set at the end of every InitializeScene call, including the first one made from
        /// OnEnable.
        /// </summary>
        public bool FinishedLoadingGame { get; set; } = false;

        private BoolTimer portalCooldown;

        /// <summary>
        /// onLoadedScene fires after each additive world scene finishes loading, both on a scene
        /// change and at game start; onFinishLoadingDecorations fires only on a scene change, after
        /// the player and any mine cart are placed.
        /// </summary>
        public static UnityAction onLoadedScene;
        public static UnityAction onFinishLoadingDecorations;

        /// <summary>
        /// onLoadedScenes fires once the Player scene and the first world scene have both loaded;
        /// onLoadedWorld fires at the very end of StartGameRoutine.
        /// </summary>
        public static UnityAction onLoadedScenes;
        public static UnityAction onLoadedWorld;
        /// <summary>
        /// True from the start of the async load until the new world scene is made active.
        /// </summary>
        public static bool LoadingScenes { get; private set; }

        /// <summary>
        /// Build index of the scene at position 1 in the loaded-scene list, or -1 when only one
        /// scene is loaded.
        /// </summary>
        public static short ActiveSceneIndex
        {
            get
            {
                return SceneManager.sceneCount > 1 ? (short)SceneManager.GetSceneAt(1).buildIndex : (short)-1;
            }
        }

        /// <summary>
        /// Name of the scene at position 1 in the loaded-scene list, or "" when only one scene is
        /// loaded.
        /// </summary>
        public static string ActiveSceneName
        {
            get
            {
                return SceneManager.sceneCount > 1 ? SceneManager.GetSceneAt(1).name : "";
            }
        }

        private void Awake()
        {
            // The label's text keeps updating while the label is hidden, because the coroutine
            // runs on this component and not on the label's object.
            StartCoroutine(LoadTextRoutine());
            loadingGameTMP.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // A new BoolTimer component is added on every enable, after which every
            // IInitializeOnSceneLoad script found is initialized.
            portalCooldown = gameObject.AddComponent<BoolTimer>().Constructor(false);
            InitializeScene();
        }

        private IEnumerator DelayInitialize()
        {
            yield return null;
            InitializeScene();
        }

        public void Teleport(Vector2Int location)
        {
            // The tile coordinate becomes a world position by moving to the tile centre and
            // scaling y by √2, so tile (10, 4) becomes (10.5, 6.364).
            StartCoroutine(ScreenFadeCoroutine(new Vector2(location.x + .5f, (location.y + .5f) * Mathf.Sqrt(2))));
            portalCooldown.UpdateValue(.5f, true);
        }

        public void ChangeScene(Vector2 location, string sceneToLoad, UnityAction onComplete = null, UnityAction onFade = null, UnityAction onLoad = null, bool fadeInOut = true, float fadeMultiplier = 1f)
        {
            // Returns silently when the scene is not in the build or a transition is already
            // running.
            if (!Application.CanStreamedLevelBeLoaded(sceneToLoad) || GameManager.SceneTransitioning)
                return;

            // A name that matches the current world scene, ignoring case and surrounding spaces,
            // takes the same-scene path, which only fades and moves the player; any other name
            // swaps scenes.
            if (sceneToLoad.Trim().ToLower().Equals(ActiveSceneName.Trim().ToLower()))
                StartCoroutine(SameSceneChangeRoutine(location, onComplete, onFade, onLoad, fadeInOut, fadeMultiplier));
            else
                StartCoroutine(SceneChangeRoutine(location, sceneToLoad, onComplete, onFade, onLoad, fadeInOut, fadeMultiplier));

            portalCooldown.UpdateValue(.5f, true);
        }

        public void StartGame(Vector2 location, string sceneToLoad, UnityAction onComplete = null)
        {
            StartCoroutine(StartGameRoutine(location, sceneToLoad, onComplete));
        }

        public void Teleport(Vector2 location)
        {
            StartCoroutine(ScreenFadeCoroutine(location));
            portalCooldown.UpdateValue(.5f, true);
        }

        public void Teleport(Portal portal)
        {
            // Same tile-to-world conversion as the Vector2Int overload, applied to the portal's
            // location.
            StartCoroutine(ScreenFadeCoroutine(new Vector2(portal.location.x+.5f, (portal.location.y+.5f) * Mathf.Sqrt(2))));
            portalCooldown.UpdateValue(.5f, true);
        }

        /// <summary>
        /// Handle shared by ScreenFadeIn, ScreenFadeOut and ScreenFadeInOut; each one stops the
        /// previous routine first, so a call made mid-fade replaces the running fade instead of
        /// stacking on it.
        /// </summary>
        private Coroutine sceneFadeRoutine;
        /// <summary>
        /// Ramps from opaque to clear in frames + 1 fixed updates, so the default of 10 takes 11
        /// steps.
        /// </summary>
        public void ScreenFadeIn(Color color, float frames = 10, UnityAction onFadeComplete = null)
        {
            if(sceneFadeRoutine != null)
            StopCoroutine(sceneFadeRoutine);

            sceneFadeRoutine = StartCoroutine(ScreenFadeInCoroutine(color, frames, onFadeComplete));
        }

        /// <summary>
        /// Ramps from clear to opaque, then invokes onFadeComplete.
        /// </summary>
        public void ScreenFadeOut(Color color, float frames = 10, UnityAction onFadeComplete = null)
        {
            if (sceneFadeRoutine != null)
                StopCoroutine(sceneFadeRoutine);

            sceneFadeRoutine = StartCoroutine(ScreenFadeOutCoroutine(color, frames, onFadeComplete));
        }

        /// <summary>
        /// frames applies to each half: with the default of 20, there are 21 steps to opaque, then
        /// onFadeOutComplete, then 21 steps back to clear.
        /// </summary>
        public void ScreenFadeInOut(Color color, float frames = 20, UnityAction onFadeOutComplete = null, UnityAction onFadeInComplete = null)
        {
            if (sceneFadeRoutine != null)
                StopCoroutine(sceneFadeRoutine);

            sceneFadeRoutine = StartCoroutine(ScreenFadeCoroutine(color, frames, onFadeOutComplete, onFadeInComplete));
        }

        /// <summary>
        /// The loops run i from 0 to frames inclusive: with 18 frames, alpha goes 0, 1/18 … 1 over
        /// 19 fixed updates. The pause key "screenfade" must match the one removed at the end.
        /// </summary>
        private IEnumerator ScreenFadeCoroutine(Vector2 playerDestination, float frames = 18, UnityAction onFadeComplete = null)
        {
            Player.Instance.AddPauseObject("screenfade");
            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(0, 0, 0, (float)i / frames);
                yield return new WaitForFixedUpdate();
            }

            // The player moves only while the screen is fully black, so the jump is never seen.
            Player.Instance.transform.position = playerDestination;

            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(0, 0, 0, (frames - i) / frames);
                yield return new WaitForFixedUpdate();
            }
            Player.Instance.RemovePauseObject("screenfade");
        }

        private IEnumerator ScreenFadeCoroutine(Color color, float frames = 18, UnityAction onFadeComplete = null, UnityAction onFadeInComplete = null)
        {
            // Player.Instance is checked, so this fade can run while no player exists.
            if (Player.Instance)
                Player.Instance.AddPauseObject("screenfade");

            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(color.r, color.g, color.b, (float)i / frames);
                yield return new WaitForFixedUpdate();
            }
            // Runs at full opacity, before the reveal starts.
            onFadeComplete?.Invoke();

            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(color.r, color.g, color.b, (frames - i) / frames);
                yield return new WaitForFixedUpdate();
            }
            if (Player.Instance)
                Player.Instance.RemovePauseObject("screenfade");

            onFadeInComplete?.Invoke();
        }

        /// <summary>
        /// Alpha follows (frames - i) / frames, which reveals the scene; the callback runs before
        /// the player is unpaused.
        /// </summary>
        private IEnumerator ScreenFadeInCoroutine(Color color, float frames = 18, UnityAction onFadeComplete = null)
        {
            if (Player.Instance)
                Player.Instance.AddPauseObject("screenfade");
            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(color.r, color.g, color.b, (frames - i) / frames);
                yield return new WaitForFixedUpdate();
            }
            onFadeComplete?.Invoke();

            if (Player.Instance)
                Player.Instance.RemovePauseObject("screenfade");
        }

        private IEnumerator ScreenFadeOutCoroutine(Color color, float frames = 18, UnityAction onFadeComplete = null)
        {
            if (Player.Instance)
                Player.Instance.AddPauseObject("screenfade");
            for (int i = 0; i <= frames; i++)
            {
                screenFade.color = new Color(color.r, color.g, color.b, (float)i / frames);
                yield return new WaitForFixedUpdate();
            }
            onFadeComplete?.Invoke();

            if (Player.Instance)
                Player.Instance.RemovePauseObject("screenfade");
        }

        /// <summary>
        /// Order matters here: fade to black, save, disable the old scene's scripts, swap scenes,
        /// reload data, place the player, fade back.
        /// </summary>
        private IEnumerator SceneChangeRoutine(Vector2 playerDestination, string sceneToLoad, UnityAction onComplete = null, UnityAction onFade = null, UnityAction onLoad = null, bool fadeInOut = true, float fadeMultiplier = 1f)
        {
            // Set first so that ChangeScene rejects any further request until the flag is cleared
            // below.
            GameManager.SceneTransitioning = true;
            // Keeps the player object alive while the world scene it may belong to is unloaded.
            DontDestroyOnLoad(Player.Instance.gameObject);

            Debug.Log("Changing to " + sceneToLoad);
            // For example, a multiplier of 0.5 gives 9 frames and 10 steps; 0.1 gives 1.8, so the
            // loop runs only for i = 0 and 1 (alpha 0 and 0.556).
            float frames = 18 * fadeMultiplier;
            Player.Instance.AddPauseObject("screenfade");

            if (fadeInOut)
            {
                for (int i = 0; i <= frames; i++)
                {
                    screenFade.color = new Color(0, 0, 0, (float)i / frames);
                    yield return new WaitForFixedUpdate();
                }
            }
            // Forced opaque even when fadeInOut is false or the loop stopped short, so saving and
            // unloading happen out of sight.
            screenFade.color = new Color(0, 0, 0, 1);
            // The save runs before anything is unloaded, so it captures the scene being left.
            SingletonBehaviour<GameSave>.Instance.SaveGame();
            onFade?.Invoke();

            // Scene scripts are disabled while their scene is still loaded.
            UnloadScene();

            //Get in and out of mine cart
            bool wasInMinecart = false;
            bool minecartGoingNorth = false;

            // The cart's direction is read before the cart is unparented. The player is detached
            // and marked persistent again so it survives the unload.
            if (Player.Instance.InMineCart)
            {
                minecartGoingNorth = Player.Instance.MineCart.GoingNorth;
                Player.Instance.MineCart.UnParentCart();
                Player.Instance.transform.SetParent(null, true);
                DontDestroyOnLoad(Player.Instance.gameObject);
                wasInMinecart = true;

                // For "Quarry" northbound the result is null, and the destination passed in is
                // kept.
                var destination = GetPlayerDestinationForMineMap(minecartGoingNorth, sceneToLoad);
                if (destination != null)
                    playerDestination = destination.Value;
            }

            LoadingScenes = true;
            // Removes the world scene at index 1 by name; the Player scene at index 0 stays
            // loaded. All three operations start at once.
            AsyncOperation unload = SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1).name);
            AsyncOperation load = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
            AsyncOperation unloadResources = Resources.UnloadUnusedAssets();

            // Waits until all three operations are done; a null operation counts as done.
            while ((unload != null && !unload.isDone) || (load != null && !load.isDone) || (unloadResources != null && !unloadResources.isDone))
                yield return null;

            // With the old world gone, the new scene is at index 1; making it active sends newly
            // instantiated objects into it.
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));
            onLoadedScene?.Invoke();
            LoadingScenes = false;

            // Adds one more handler each time this runs, so decorations load when GameManager
            // reports it is initialized.
            GameManager.onGameManagerInitialized += () => { SingletonBehaviour<GameSave>.Instance.LoadDecorations(); };
            InitializeScene();

            // Save data and foliage reload only after InitializeScene has run the new scene's
            // scripts.
            SingletonBehaviour<GameSave>.Instance.LoadFarmingInfo();
            SingletonBehaviour<GameSave>.Instance.LoadTileInfo();
            SingletonBehaviour<FoliageManager>.Instance.InitializeFoliage();

            Player.Instance.SetPosition(playerDestination);

            //if in a mine cart, load the mine cart
            if (Player.Instance.InMineCart)
                Player.Instance.MineCart.transform.position = playerDestination;

            //Put player in mine cart if loaded in on top of minecart
            if (wasInMinecart)
            {
                // A cart found in the new scene ends the ride, from the destination toward a point
                // 15 units north or 6 units south, depending on the direction recorded earlier.
                var cart = FindObjectOfType<Cart>();
                if (cart)
                    cart.EndRide(playerDestination, playerDestination + new Vector2(0, minecartGoingNorth ? 15 : -6));
            }

            onLoad?.Invoke();
            onFinishLoadingDecorations?.Invoke();

            if (fadeInOut)
            {
                for (int i = 0; i <= frames; i++)
                {
                    screenFade.color = new Color(0, 0, 0, (frames - i) / frames);
                    yield return new WaitForFixedUpdate();
                }
            }

            // Forced clear whether or not the fade ran; onComplete runs after SceneTransitioning
            // is cleared, so it may start another ChangeScene.
            screenFade.color = new Color(0, 0, 0, 0);
            Player.Instance.RemovePauseObject("screenfade");
            GameManager.SceneTransitioning = false;
            onComplete?.Invoke();
        }

        /// <summary>
        /// Nothing is saved, unloaded or reinitialized here; the player is only moved between
        /// onFade and onLoad, behind the fade.
        /// </summary>
        private IEnumerator SameSceneChangeRoutine(Vector2 playerDestination, UnityAction onComplete = null, UnityAction onFade = null, UnityAction onLoad = null, bool fadeInOut = true, float fadeMultiplier = 1f)
        {
            GameManager.SceneTransitioning = true;
            DontDestroyOnLoad(Player.Instance.gameObject);

            float frames = 18 * fadeMultiplier;

            Player.Instance.AddPauseObject("screenfade");

            if (fadeInOut)
            {
                for (int i = 0; i <= frames; i++)
                {
                    screenFade.color = new Color(0, 0, 0, (float)i / frames);
                    yield return new WaitForFixedUpdate();
                }
            }
            screenFade.color = new Color(0, 0, 0, 1);

            onFade?.Invoke();

            Player.Instance.SetPosition(playerDestination);

            onLoad?.Invoke();


            if (fadeInOut)
            {
                for (int i = 0; i <= frames; i++)
                {
                    screenFade.color = new Color(0, 0, 0, (frames - i) / frames);
                    yield return new WaitForFixedUpdate();
                }
            }

            screenFade.color = new Color(0, 0, 0, 0);
            Player.Instance.RemovePauseObject("screenfade");
            GameManager.SceneTransitioning = false;
            onComplete?.Invoke();
        }

        private IEnumerator StartGameRoutine(Vector2 playerDestination, string sceneToLoad, UnityAction onComplete = null)
        {
            GameManager.SceneTransitioning = true;
            // The screen is opaque from the start, and the loading label is shown over it.
            screenFade.color = new Color(0, 0, 0, 1);
            loadingGameTMP.gameObject.SetActive(true);

            loadGameText = "Loading Scenes";

            LoadingScenes = true;
            AsyncOperation unload = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            // Loads "Player" in single mode, replacing the scenes already loaded. The world scene
            // loads additively only after this finishes, so it ends up at index 1.
            AsyncOperation load = SceneManager.LoadSceneAsync("Player");
            AsyncOperation unloadResources = Resources.UnloadUnusedAssets();

            while ((unload != null && !unload.isDone) || (load != null && !load.isDone) || (unloadResources != null && !unloadResources.isDone))
                yield return null;

            AsyncOperation loadScene = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
            while (loadScene != null && !loadScene.isDone)
                yield return null;

            onLoadedScenes?.Invoke();

            onLoadedScene?.Invoke();
            yield return null;

            Debug.Log("Loaded scenes at :" + Time.time);
            if (GameManager.Multiplayer)
                loadGameText = "Loading World from Host";

            //add server timer
            var connectTime = Time.time;
            // Waits for GameSave.CurrentWorld. After 10 s the label reads "Could not connect";
            // after 11 s the game exits, the screen clears in 11 steps and the routine ends, so
            // nothing below runs.
            while (SingletonBehaviour<GameSave>.Instance.CurrentWorld == null)
            {
                if (Time.time - connectTime > 10)
                    loadGameText = "Could not connect";

                if (Time.time - connectTime > 11)
                {
                    GameManager.SceneTransitioning = false;
                    UIHandler.ExitGameImmediate();
                    loadingGameTMP.gameObject.SetActive(false);
                    for (int i = 0; i <= 10; i++)
                    {
                        screenFade.color = new Color(0, 0, 0, (10 - i) / 10f);
                        yield return new WaitForFixedUpdate();
                    }
                    yield break;
                }

                yield return null;
            }

            Debug.Log("Finished loading world at :" + Time.time);

            SceneManager.SetActiveScene(SceneManager.GetSceneAt(1));

            LoadingScenes = false;

            yield return null;

            // onComplete runs before InitializeScene, while FinishedLoadingInitialScenes is still
            // false.
            onComplete?.Invoke();

            InitializeScene();

            FinishedLoadingInitialScenes = true;

            yield return null;

            // The player is placed only once a Player instance exists.
            while (Player.Instance == null)
                yield return null;

            Player.Instance.SetPosition(playerDestination);

            // SetupWorld runs only while the world progress flag "setupworld" reads false.
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("setupworld"))
                SingletonBehaviour<WorldController>.Instance.SetupWorld();

            GameManager.SceneTransitioning = false;
            onLoadedWorld?.Invoke();
            loadingGameTMP.gameObject.SetActive(false);
            // A 100-frame reveal, which takes 101 fixed updates.
            ScreenFadeIn(Color.black, 100);
        }

        /// <summary>
        /// Produces "Loading World." then "..", then "..." at 0.75 s intervals before resetting, a
        /// 2.25 s cycle. The loop never ends on its own.
        /// </summary>
        private IEnumerator LoadTextRoutine()
        {
            while (true)
            {
                loadingGameTMP.text = loadGameText;
                for (int i = 0; i < 3; i++)
                {
                    loadingGameTMP.text += ".";
                    yield return new WaitForSeconds(.75f);
                }
            }
        }

        /// <summary>
        /// Matches exact, case-sensitive scene names to fixed arrival points for each direction.
        /// Any name not listed falls to the default case, so the only null result is "Quarry"
        /// northbound.
        /// </summary>
        private Vector2? GetPlayerDestinationForMineMap(bool goingNorth, string mapName)
        {
            switch (mapName)
            {
                case "Quarry":
                    if (!goingNorth)
                        return new Vector2(97.875f, 110.43f);
                    break;
                case "Mines3":
                case "Mines16":
                case "Mines21":
                    if (goingNorth)
                        return new Vector2(94.875f, 79.19249f);
                    else
                        return new Vector2(94.875f, 100.1769f);
                case "Mines12":
                case "Mines4":
                    if (goingNorth)
                        return new Vector2(167.875f, 23.2132f);
                    else
                        return new Vector2(167.875f, 44.19764f);
                case "Mines6":
                case "Mines18":
                    if (goingNorth)
                        return new Vector2(124.875f, 115.1371f);
                    else
                        return new Vector2(124.875f, 136.1215f);
                case "Mines8":
                case "Mines9":
                case "Mines13":
                case "Mines17":
                case "Mines22":
                case "Mines24":
                    if (goingNorth)
                        return new Vector2(124.875f, 150.4924f);
                    else
                        return new Vector2(124.875f, 171.4769f);
                default:
                    if (goingNorth)
                        return new Vector2(24.875f, 9.071068f);
                    else
                        return new Vector2(24.875f, 30.055511f);
            }
            return null;
        }

        public void InitializeScene()
        {
            // Scripts run in ascending Order; OrderBy is stable, so scripts with equal Order keep
            // the order Find returned them in.
            var scripts = Utilities.Find<IInitializeOnSceneLoad>();
            foreach (var script in scripts.OrderBy(load => load.Order))
                script.Initialize();

            FinishedLoadingGame = true;
        }

        public void UnloadScene()
        {
            var scripts = Utilities.Find<IDisableOnSceneUnload>();
            foreach (var script in scripts.OrderBy(load => load.Order))
            {
                // Each Disable runs in its own try block, so an exception is logged and the
                // remaining scripts are still disabled.
                try
                {
                    script.Disable();
                } catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
