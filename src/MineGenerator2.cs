using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One floor of the mines. Its tier names the gate at the floor's end ("minesUnlock{tier}" for
    /// a permanent key, "minesUnlockTemp{tier}" for a rusty key, which lasts until the night), and
    /// broken rocks may drop the floor's one rusty key.
    /// </summary>
    public class MineGenerator2 : MonoBehaviour
    {
        /// <summary>
        /// Highest mine tier that has a gate.
        /// </summary>
        private const int MaxTier = 25;

        public static MineGenerator2 Instance;

        public int tier = 1;

        /// <summary>
        /// Each floor visit hides a single rusty key.
        /// </summary>
        private bool _droppedRustyKey;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Overnight: every gate opened with a rusty key locks again.
        /// </summary>
        public static void RemoveTempUnlocks()
        {
            GameSave save = SingletonBehaviour<GameSave>.Instance;
            for (int i = 1; i <= MaxTier; i++)
            {
                if (save.GetProgressBoolWorld("minesUnlockTemp" + i))
                {
                    save.SetProgressBoolWorld("minesUnlockTemp" + i, false);
                }
            }
        }

        /// <summary>
        /// Rolls chance (0 to 1) for the floor's rusty key to drop at position. Nothing drops once
        /// the key has dropped on this visit or while this floor's gate is already open.
        /// </summary>
        public void AttemptToDropRustyKey(Vector3 position, float chance)
        {
            if (_droppedRustyKey)
            {
                return;
            }

            GameSave save = SingletonBehaviour<GameSave>.Instance;
            if (save.GetProgressBoolWorld("minesUnlock" + tier) || save.GetProgressBoolWorld("minesUnlockTemp" + tier))
            {
                return;
            }

            if (Random.value < chance)
            {
                _droppedRustyKey = true;
                Pickup.Spawn(position, ItemID.RustyKey);
            }
        }
    }
}
