/*
 * Static store of user settings, loaded from and saved to a Settings folder under
 * persistentDataPath as ZeroFormatter bytes. Every property setter rewrites the whole file at
 * once. LoadSettings must run before any property is read, because UserSettings stays null until
 * then. ResetSettings replaces everything with defaults and saves them.
 */
using System.IO;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public static class Settings
    {
        public static float MasterAudioLevel { 
            get => UserSettings.MasterAudioLevel;
            set
            {
                UserSettings.MasterAudioLevel = value; 
                WriteSettingsToFile();
            }
        }
        public static float MusicAudioLevel
        {
            get => UserSettings.MusicAudioLevel;
            set
            {
                UserSettings.MusicAudioLevel = value;
                WriteSettingsToFile();
            }
        }
        public static float SoundEffectsAudioLevel
        {
            get => UserSettings.SoundEffectsAudioLevel;
            set
            {
                UserSettings.SoundEffectsAudioLevel = value;
                WriteSettingsToFile();
            }
        }
        public static float AmbientSoundAudioLevel
        {
            get => UserSettings.AmbientSoundAudioLevel;
            set
            {
                UserSettings.AmbientSoundAudioLevel = value;
                WriteSettingsToFile();
            }
        }

        /// <summary>
        /// Replaced only by LoadSettings and ResetSettings; the properties above read and change
        /// it.
        /// </summary>
        public static UserSettings UserSettings { get; private set; }
        public static SerializedVector4Int Resolution
        {
            get => UserSettings.Resolution;
            set
            {
                UserSettings.Resolution = value;
                WriteSettingsToFile();
            }
        }

        public static int Zoom
        {
            get => UserSettings.Zoom;
            set
            {
                UserSettings.Zoom = value;
                WriteSettingsToFile();
            }
        }

        private static string fileExtension = "usersettings";
        private static string settingsFolder = "Settings";

        public static void LoadSettings()
        {
            string path = Application.persistentDataPath + "/" + settingsFolder + "/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Reads the first file with this extension in the folder, whatever its name, while
            // writes always go to Settings.usersettings; GetFiles does not guarantee an order.
            string[] settingsFile = Directory.GetFiles(path, "*." + fileExtension);
            if (settingsFile.Length > 0)
            {
                UserSettings = ZeroFormatterSerializer.Deserialize<UserSettings>(File.ReadAllBytes(settingsFile[0]));

                // Validation after loading is not written back until some setter runs.
                ValidateSettings();
                return;
            }
            // Defaults are written right away, so the next launch finds a file.
            UserSettings = new UserSettings();
            ValidateSettings();
            WriteSettingsToFile();
        }

        public static void WriteSettingsToFile() 
        {
            if (!Directory.Exists(Application.persistentDataPath + "/" + settingsFolder + "/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + settingsFolder + "/");
            }
            var encodedData = ZeroFormatterSerializer.Serialize(UserSettings);
            string path = Application.persistentDataPath + "/" + settingsFolder + "/" + "Settings" + "." + fileExtension;
            // The old file is deleted before writing, so a failed write leaves no settings file
            // and the next load falls back to defaults.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.WriteAllBytes(path, encodedData);
        }

        public static void ResetSettings()
        {
            UserSettings = new UserSettings();
            WriteSettingsToFile();
        }

        private static void ValidateSettings()
        {
            // Zoom outside 2–4 is reset to 3: 5 becomes 3, while 2 and 4 stay.
            if (UserSettings.Zoom < 2 || UserSettings.Zoom > 4)
            {
                UserSettings.Zoom = 3;
            }
        }
    }
}
