namespace Wish
{
    /// <summary>
    /// Registers every scene built in code with the scene manager.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            WorldScenes.Register();
        }
    }
}
