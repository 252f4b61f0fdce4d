/*
 * A component with no members of its own beyond MonoBehaviour.
 */
using UnityEngine;

namespace Wish
{
    public class VaanCloud : MonoBehaviour
    {

    }
}
