/*
 * A persistent startup object that keeps one instance across scenes. It resets the time scale and
 * global lighting, loads the item database and settings, applies the saved resolution, then starts
 * Steam and requests user stats.
 */
using UnityEngine;
using Steamworks;

namespace Wish
{
    /// <summary>
    /// Runs before nearly every other script, so the item database, the settings and Steam are
    /// set up before anything reads them.
    /// </summary>
    [DefaultExecutionOrder(-10000000)]
    public class SharedManager : MonoBehaviour
    {
        public static SharedManager Instance;
        private Callback<UserStatsReceived_t> userStatsReceivedCallback;

        void Awake()
        {
            // A second copy is destroyed at once and returns before it can rerun any
            // initialisation.
            if (Instance != null && Instance != this)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            Instance = this;
            Time.timeScale = 1;
            DontDestroyOnLoad(this.gameObject);
            Shader.SetGlobalFloat("_GlobalLightIntensity", 1f);

            ItemDatabase.ConstructDatabase();
            Settings.LoadSettings();
            // Resolution packs the width, height, full-screen mode and refresh rate into x, y, z
            // and w.
            Screen.SetResolution(Settings.Resolution.x, Settings.Resolution.y, (FullScreenMode) Settings.Resolution.z, Settings.Resolution.w);

            SteamAPI.Init();
            // When Steam is not initialised, the stats callback is never registered.
            if (!SteamManager.Initialized)
            {
                return;
            }
            userStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            SteamUserStats.RequestCurrentStats();
        }

        private void Start()
        {
            EasySelection.EasySelectOff();
        }

        private void OnUserStatsReceived(UserStatsReceived_t callback)
        {
        }
    }
}
