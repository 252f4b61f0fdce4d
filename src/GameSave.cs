using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The save of the character being played and of its world.
    /// </summary>
    public class GameSave : SingletonBehaviour<GameSave>
    {
        public GameSaveData CurrentSave { get; set; }

        public WorldData CurrentWorld
        {
            get => CurrentSave?.worldData;
            set => CurrentSave.worldData = value;
        }
    }
}
