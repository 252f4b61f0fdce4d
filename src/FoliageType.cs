/*
 * Only two foliage kinds exist: None and Normal.
 */
using BeardedManStudios.Forge.Networking.Unity;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Wish
{
    public enum FoliageType
    {
        None,
        Normal
    }
}
