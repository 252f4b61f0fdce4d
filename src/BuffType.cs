/*
 * Names kinds of buff; Bleed is the only value.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Wish;

namespace Wish
{
    public enum BuffType
    {
        Bleed

    }
}
