/*
 * Classifies forage by source, such as ore, ocean or treasure chests, and by collection method:
 * pickup, breakable or chest.
 */
using BeardedManStudios.Forge.Networking.Unity;
using DarkTonic.MasterAudio;
using Sirenix.OdinInspector;
using UnityEngine;
using Wish;

namespace Wish
{
    public enum ForageType
    {
        None,
        Ore,
        Ocean,
        TreasureChest,
        OceanTreasureChest
    }

    public enum ForageCollectType
    {
        Pickup,
        Breakable,
        Chest
    }
}
