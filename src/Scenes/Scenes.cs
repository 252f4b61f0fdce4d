using UnityEngine.SceneManagement;

namespace Wish
{
    /// <summary>
    /// Registers every scene built in code under its build index and name.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(FarmScene.BuildIndex, FarmScene.Name, FarmScene.Build);
        }
    }
}
