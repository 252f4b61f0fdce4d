/*
 * An empty component with no members or behaviour of its own.
 */
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    public class TilemapColliderHandler : MonoBehaviour
    {
    }
}
