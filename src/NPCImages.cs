/*
 * Component class built on Odin's SerializedMonoBehaviour, declaring no members of its own.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
    public class NPCImages : SerializedMonoBehaviour
    {
    }
}
