/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace Wish
{
    public class PostProcess : MonoBehaviour
    {
    }
}
