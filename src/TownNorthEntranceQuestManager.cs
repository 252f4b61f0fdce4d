/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

namespace Wish
{
    public class TownNorthEntranceQuestManager : MonoBehaviour
    {

    }
}
