/*
 * Stores play options in a ScriptableObject asset made from the Settings menu: toggles for
 * enemies, fish, emotes, the day cycle, beds, the end-of-day screen and death, plus a day speed
 * choice.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public enum Speed { x0, x1, x10, x100, x1000 }

    [CreateAssetMenu(fileName = "PlaySettings", menuName = "Settings/PlaySettings", order = 11)]
    [System.Serializable]
    public class PlaySettings : ScriptableObject
    {
        public bool spawnEnemies;
        public bool spawnFish;
        public bool enableEmotes;

        public bool enableDayCycle;
        public bool requireBed;

        public bool skipEndOfDayScreen;

        public bool allowDeath;

        [EnumToggleButtons]
        public Speed DayCycleSpeed;
        public float daySpeed
        {
            get
            {
                // Each step above x1 multiplies 60 by ten, so x100 gives 6000; x0 gives 0, and any
                // value outside the enum falls back to 60.
                switch (DayCycleSpeed)
                {
                    case (Speed.x0):
                        return 0;
                    case (Speed.x1):
                        return 60;
                    case (Speed.x10):
                        return 600;
                    case (Speed.x100):
                        return 6000;
                    case (Speed.x1000):
                        return 60000;
                    default:
                        return 60;
                }
            }
        }
        public bool unlockAllSpells = true;

    }
}
