using UnityEngine.SceneManagement;

namespace Wish
{
    /// <summary>
    /// The scenes of the build, by build index and name, each built in code.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(0, MainMenuScene.Name, MainMenuScene.Build);
            SceneManager.Register(PlayerScene.BuildIndex, PlayerScene.Name, () =>
            {
                PlayerScene.Build();
                WorldScenes.BuildManagers();
            });
            WorldScenes.Register();
        }
    }
}
