/*
 * Gives out the PlaySettings asset assigned in the inspector through a static property on the
 * scene singleton.
 */
using UnityEngine;

namespace Wish
{
    public class PlaySettingsManager : SingletonBehaviour<PlaySettingsManager>
    {
        [SerializeField]
        private PlaySettings _playSettings;

        public static PlaySettings PlaySettings => Instance._playSettings;
    }
}
