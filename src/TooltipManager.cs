/*
 * An empty component with no fields or behavior.
 */
using UnityEngine;

namespace Wish
{
    public class TooltipManager : MonoBehaviour
    {

    }
}
