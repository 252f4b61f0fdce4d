/*
 * None, then Earth, Fire and Water fertilizers at tier 1 and at tier 2.
 */
using BeardedManStudios.Forge.Networking;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public enum FertilizerType
    {
        None,
        Earth1,
        Fire1,
        Water1,
        Earth2,
        Fire2,
        Water2
    }
}
