using UnityEngine.SceneManagement;

namespace Wish
{
    /// <summary>
    /// Registers every scene built in code with the scene manager, by build index and name.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(TownScene.BuildIndex, TownScene.Name, TownScene.Build);
        }
    }
}
