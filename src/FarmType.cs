/*
 * Distinguishes a normal farm from a Withergate farm.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Wish;

namespace Wish
{
    public enum FarmType
    {
        Normal,Withergate
    }
}
