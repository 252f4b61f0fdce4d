/*
 * Names the two kinds of animal interaction event: petting and feeding.
 */
using BeardedManStudios.Forge.Networking.Unity;
using Sirenix.OdinInspector;
using UnityEngine;
using Wish;

namespace Wish
{
    public enum AnimalEventType
    {
        Pet,
        Feed
    }
}
