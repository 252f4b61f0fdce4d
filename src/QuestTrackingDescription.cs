/*
 * Holds the text of one quest's tracker entry, which QuestList fills.
 */
using TMPro;
using UnityEngine;

namespace Wish
{
    public class QuestTrackingDescription : MonoBehaviour
    {
        public TextMeshProUGUI questName;
    }
}
