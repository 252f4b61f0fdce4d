// Stand-in for UnityEngine.Application (engine absent): the data folder, quitting and opening links.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Engine application calls; none of them exits the process or opens a browser.
    /// </summary>
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The folder named by WISH_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WISH_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wish");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Unlike Unity, the process keeps running; only QuitRequested records the request.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return SceneManagement.SceneManager.IsRegistered(levelName);
        }
    }
}
