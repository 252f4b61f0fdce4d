/*
 * Settings menu that copies saved Settings values into its controls on Awake and writes control
 * changes back. Volume handlers store values directly. Zoom maps the 0–1 slider to a whole number
 * from 2 to 4. Resolution and fullscreen live packed in Settings.Resolution (x width, y height, z
 * FullScreenMode, w refresh rate), and every change is applied at once through
 * Screen.SetResolution. Awake also fills the resolution dropdown from Screen.resolutions, whose
 * array SetResolution later indexes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class PlayerSettings : MonoBehaviour
    {
        [SerializeField] private Slider _masterVolumeSlider;
        [SerializeField] private Slider _musicVolumeSlider;
        [SerializeField] private Slider _soundEffectsVolumeSlider;
        [SerializeField] private Slider _ambientVolumeSlider;

        [SerializeField] private TMP_Dropdown _resolutionDropdown;
        [SerializeField] private Toggle _fullscreenToggle;

        [SerializeField] private Slider zoomSlider;

        [SerializeField] private TextMeshProUGUI zoomTMP;

        private Resolution[] resolutions;

        public void SetMasterAudioLevel(float value)
        {
            Settings.MasterAudioLevel = value;
        }

        public void SetMusicAudioLevel(float value)
        {
            Settings.MusicAudioLevel = value;
        }

        public void SetSoundEffectsAudioLevel(float value)
        {
            Settings.SoundEffectsAudioLevel = value;
        }

        public void SetAmbientSoundAudioLevel(float value)
        {
            Settings.AmbientSoundAudioLevel = value;
        }

        public void SetZoomLevel(float value)
        {
            // Example: a slider value of 0.3 lerps to 2.6 and rounds to 3, giving "3x". RoundToInt
            // rounds halves to even, so 0.25 (2.5) gives 2.
            Settings.Zoom = Mathf.RoundToInt(Mathf.Lerp(2f, 4f, value));
            zoomTMP.text = Settings.Zoom + "x";
            // Snaps the slider back onto the whole zoom step, so 3 puts it at 0.5.
            zoomSlider.value = Mathf.InverseLerp(2f, 4f, Settings.Zoom);
            if (Player.Instance)
            {
                Player.Instance.SetZoom(Settings.Zoom, true);
            }
            else
            {
                // With no player yet, zoom is applied once the owner player initializes. Each such
                // call adds another handler.
                Player.OnPlayerInitializedAsOwner += delegate
                {
                    Player.Instance.SetZoom(Settings.Zoom, true);
                };
            }
        }

        public void Awake()
        {
            _masterVolumeSlider.value = Settings.MasterAudioLevel;
            _musicVolumeSlider.value = Settings.MusicAudioLevel;
            _soundEffectsVolumeSlider.value = Settings.SoundEffectsAudioLevel;
            _ambientVolumeSlider.value = Settings.AmbientSoundAudioLevel;
            zoomSlider.value = Mathf.InverseLerp(2f, 4f, Settings.Zoom);
            zoomTMP.text = Settings.Zoom + "x";

            // Applies the saved resolution whenever the menu wakes.
            Screen.SetResolution(Settings.Resolution.x, Settings.Resolution.y, (FullScreenMode) Settings.Resolution.z, Settings.Resolution.w);
            // Any mode other than Windowed counts as fullscreen for the toggle.
            _fullscreenToggle.isOn = (FullScreenMode) Settings.Resolution.z != FullScreenMode.Windowed;
            resolutions = Screen.resolutions;
            _resolutionDropdown.ClearOptions();
            List<string> options = new List<string>();

            int currentResolutionIndex = 0;
            for (int i = 0; i < resolutions.Length; i++)
            {
                string option = resolutions[i].width + " x " + resolutions[i].height + " (" + resolutions[i].refreshRate + ")";
                options.Add(option);

                // Matched by width and height only, so the last entry with the current size wins
                // whatever its refresh rate; with no match, index 0 is selected.
                if (resolutions[i].width == Screen.width &&
                    resolutions[i].height == Screen.height)
                {
                    currentResolutionIndex = i;
                }
            }
            _resolutionDropdown.AddOptions(options);
            _resolutionDropdown.value = currentResolutionIndex;
            _resolutionDropdown.RefreshShownValue();
        }

        /// <summary>
        /// The index comes from the dropdown, whose options were built from the same resolutions
        /// array in Awake, so positions line up.
        /// </summary>
        public void SetResolution(int resolutionIndex)
        {
            var resolution = resolutions[resolutionIndex];
            // Keeps the saved screen mode (z) and replaces width, height and refresh rate.
            Settings.Resolution = new SerializedVector4Int(resolution.width, resolution.height, Settings.Resolution.z, resolution.refreshRate);
            Screen.SetResolution(Settings.Resolution.x, Settings.Resolution.y, (FullScreenMode)Settings.Resolution.z, Settings.Resolution.w);
        }

        public void SetFullscreen(bool isFullscreen)
        {
            // Fullscreen is stored as MaximizedWindow, not exclusive fullscreen; width, height and
            // refresh rate are kept.
            Settings.Resolution = new SerializedVector4Int(Settings.Resolution.x, Settings.Resolution.y, isFullscreen ? (int)FullScreenMode.MaximizedWindow : (int)FullScreenMode.Windowed, Settings.Resolution.w);
            Screen.SetResolution(Settings.Resolution.x, Settings.Resolution.y, (FullScreenMode)Settings.Resolution.z, Settings.Resolution.w);
        }
    }
}
